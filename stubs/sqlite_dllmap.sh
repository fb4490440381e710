#!/bin/sh
# Writes the Mono dllmap (System.Data.SQLite.dll.config) that sends each entry of SQLite.Interop.dll,
# which System.Data.SQLite imports under hashed names, to Debian's libsqlite3 under its plain name, or
# to the stand-in library built from sqlite_interop.c. Usage: sqlite_dllmap.sh <System.Data.SQLite.dll> <stand-in .so>
set -e
{
  echo '<configuration><dllmap dll="SQLite.Interop.dll">'
  monodis --implmap "$1" | sed -n 's/.*UnsafeNativeMethods::\([a-z0-9_]*\)(.* (\(SI[0-9a-f]*\) SQLite.Interop.dll)$/\1 \2/p' |
  while read -r name entry; do
    case "$name" in
      *_interop|interop_*) lib="$2" ;;
      *) lib=libsqlite3.so.0 ;;
    esac
    case "$name" in
      sqlite3_config_*) name=sqlite3_config ;;
      sqlite3_db_config_*) name=sqlite3_db_config ;;
      sqlite3_bind_uint) name=sqlite3_bind_int ;;
      sqlite3_bind_uint64) name=sqlite3_bind_int64 ;;
      sqlite3_db_filename_bytes) name=sqlite3_db_filename ;;
    esac
    echo "<dllentry dll=\"$lib\" name=\"$entry\" target=\"$name\"/>"
  done
  echo '</dllmap></configuration>'
}
