/* Stand-in for SQLite.Interop.dll, the native part of System.Data.SQLite that its package ships
   for linux-x64 only. The plain sqlite3_* entries go straight to Debian's libsqlite3 (see
   sqlite_dllmap.sh); this library holds the *_interop entries that the EF6 provider calls, written over
   libsqlite3: strings come back with their byte length in an out parameter. */
#include <sqlite3.h>
#include <string.h>

#define TEXT8(name, call) \
    const char *name(sqlite3_stmt *stmt, int i, int *len) { const char *s = call; *len = s ? (int)strlen(s) : 0; return s; }

TEXT8(sqlite3_bind_parameter_name_interop, sqlite3_bind_parameter_name(stmt, i))
TEXT8(sqlite3_column_decltype_interop, sqlite3_column_decltype(stmt, i))
TEXT8(sqlite3_column_name_interop, sqlite3_column_name(stmt, i))

const unsigned char *sqlite3_column_text_interop(sqlite3_stmt *stmt, int i, int *len)
{
    const unsigned char *s = sqlite3_column_text(stmt, i);
    *len = sqlite3_column_bytes(stmt, i);
    return s;
}

const char *sqlite3_errmsg_interop(sqlite3 *db, int *len)
{
    const char *s = sqlite3_errmsg(db);
    *len = s ? (int)strlen(s) : 0;
    return s;
}

int sqlite3_prepare_interop(sqlite3 *db, const char *sql, int bytes, sqlite3_stmt **stmt, const char **tail, int *remaining)
{
    int rc = sqlite3_prepare_v2(db, sql, bytes, stmt, tail);
    *remaining = *tail ? bytes - (int)(*tail - sql) : 0;
    return rc;
}

int sqlite3_close_interop(sqlite3 *db) { return sqlite3_close_v2(db); }
int sqlite3_finalize_interop(sqlite3_stmt *stmt) { return sqlite3_finalize(stmt); }
int sqlite3_reset_interop(sqlite3_stmt *stmt) { return sqlite3_reset(stmt); }
int sqlite3_changes_interop(sqlite3 *db) { return sqlite3_changes(db); }

/* The EF6 provider's INSERT and UPDATE statements check their row count with last_rows_affected(). */
static void last_rows_affected(sqlite3_context *context, int argc, sqlite3_value **argv)
{
    sqlite3_result_int(context, sqlite3_changes(sqlite3_context_db_handle(context)));
}

int sqlite3_open_interop(const char *filename, const char *vfs, int flags, int extensionFunctions, sqlite3 **db)
{
    int rc = sqlite3_open_v2(filename, db, flags, vfs);
    if (rc == SQLITE_OK)
        rc = sqlite3_create_function(*db, "last_rows_affected", 0, SQLITE_UTF8, 0, last_rows_affected, 0, 0);
    return rc;
}
