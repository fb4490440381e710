#!/bin/sh
# Starts or stops the site: fastcgi-mono-server4 behind nginx, both on loopback.
# Usage: host/site.sh start|stop [web root, default src] [port, default 8080]
set -e
root=$(realpath "${2:-$(dirname "$0")/../src}")
port=${3:-8080}
fcgi=$((port + 1000))
run=${TMPDIR:-/tmp}/telsavex-$port
stop() {
    [ -f "$run/nginx.pid" ] && kill "$(cat "$run/nginx.pid")" 2>/dev/null || true
    [ -f "$run/mono.pid" ] && kill "$(cat "$run/mono.pid")" 2>/dev/null || true
    rm -f "$run/nginx.pid" "$run/mono.pid"
}
case "$1" in
stop) stop ;;
start)
    stop
    mkdir -p "$run" "$root/App_Data"
    # Mono keeps a shadow copy of bin/, with the old System.Data.SQLite.dll.config.
    rm -rf "${TMPDIR:-/tmp}/$(whoami)-temp-aspnet-0"
    sed "s#RUN#$run#g; s#ROOT#$root#g; s#FCGI#$fcgi#g; s#PORT#$port#g" "$(dirname "$0")/nginx.conf" > "$run/nginx.conf"
    nohup fastcgi-mono-server4 /applications=/:"$root" /socket=tcp:127.0.0.1:$fcgi > "$run/mono.log" 2>&1 &
    echo $! > "$run/mono.pid"
    nginx -c "$run/nginx.conf"
    for i in $(seq 1 120); do
        case $(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$port/") in
            000|502|503|504) sleep 1 ;;
            *) echo "http://127.0.0.1:$port/"; exit 0 ;;
        esac
    done
    echo "the site did not answer; see $run/mono.log" >&2
    exit 1 ;;
*) echo "usage: $0 start|stop [web root] [port]" >&2; exit 2 ;;
esac
