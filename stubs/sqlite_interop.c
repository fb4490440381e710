/* Stand-in for SQLite.Interop.dll, the native part of System.Data.SQLite that its package ships
   for linux-x64 only. The plain sqlite3_* entries go straight to Debian's libsqlite3 (see
   sqlite_dllmap.sh); this library holds the *_interop and interop_* entries, written over
   libsqlite3: strings come back with their byte length in an out parameter. */
#include <sqlite3.h>
#include <string.h>

static int utf16_bytes(const void *p)
{
    const unsigned short *s = p;
    int n = 0;
    if (!s) return 0;
    while (s[n]) n++;
    return n * 2;
}

#define TEXT8(name, call) \
    const char *name(sqlite3_stmt *stmt, int i, int *len) { const char *s = call; *len = s ? (int)strlen(s) : 0; return s; }
#define TEXT16(name, call) \
    const void *name(sqlite3_stmt *stmt, int i, int *len) { const void *s = call; *len = utf16_bytes(s); return s; }

TEXT8(sqlite3_bind_parameter_name_interop, sqlite3_bind_parameter_name(stmt, i))
TEXT8(sqlite3_column_database_name_interop, sqlite3_column_database_name(stmt, i))
TEXT16(sqlite3_column_database_name16_interop, sqlite3_column_database_name16(stmt, i))
TEXT8(sqlite3_column_decltype_interop, sqlite3_column_decltype(stmt, i))
TEXT16(sqlite3_column_decltype16_interop, sqlite3_column_decltype16(stmt, i))
TEXT8(sqlite3_column_name_interop, sqlite3_column_name(stmt, i))
TEXT16(sqlite3_column_name16_interop, sqlite3_column_name16(stmt, i))
TEXT8(sqlite3_column_origin_name_interop, sqlite3_column_origin_name(stmt, i))
TEXT16(sqlite3_column_origin_name16_interop, sqlite3_column_origin_name16(stmt, i))
TEXT8(sqlite3_column_table_name_interop, sqlite3_column_table_name(stmt, i))
TEXT16(sqlite3_column_table_name16_interop, sqlite3_column_table_name16(stmt, i))
TEXT16(sqlite3_column_text16_interop, sqlite3_column_text16(stmt, i))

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

const unsigned char *sqlite3_value_text_interop(sqlite3_value *v, int *len)
{
    const unsigned char *s = sqlite3_value_text(v);
    *len = sqlite3_value_bytes(v);
    return s;
}

const void *sqlite3_value_text16_interop(sqlite3_value *v, int *len)
{
    const void *s = sqlite3_value_text16(v);
    *len = sqlite3_value_bytes16(v);
    return s;
}

int sqlite3_prepare_interop(sqlite3 *db, const char *sql, int bytes, sqlite3_stmt **stmt, const char **tail, int *remaining)
{
    int rc = sqlite3_prepare_v2(db, sql, bytes, stmt, tail);
    *remaining = *tail ? bytes - (int)(*tail - sql) : 0;
    return rc;
}

int sqlite3_table_column_metadata_interop(sqlite3 *db, const char *dbName, const char *table, const char *column,
    const char **dataType, const char **collation, int *notNull, int *primaryKey, int *autoIncrement,
    int *dataTypeLength, int *collationLength)
{
    int rc = sqlite3_table_column_metadata(db, dbName, table, column, dataType, collation, notNull, primaryKey, autoIncrement);
    *dataTypeLength = *dataType ? (int)strlen(*dataType) : 0;
    *collationLength = *collation ? (int)strlen(*collation) : 0;
    return rc;
}

int sqlite3_malloc_size_interop(void *p) { return (int)sqlite3_msize(p); }
const char *interop_libversion(void) { return sqlite3_libversion(); }
const char *interop_sourceid(void) { return sqlite3_sourceid(); }
int interop_compileoption_used(const char *name) { return sqlite3_compileoption_used(name); }
const char *interop_compileoption_get(int n) { return sqlite3_compileoption_get(n); }
int sqlite3_close_interop(sqlite3 *db) { return sqlite3_close_v2(db); }
int sqlite3_finalize_interop(sqlite3_stmt *stmt) { return sqlite3_finalize(stmt); }
int sqlite3_reset_interop(sqlite3_stmt *stmt) { return sqlite3_reset(stmt); }
int sqlite3_changes_interop(sqlite3 *db) { return sqlite3_changes(db); }
int sqlite3_backup_finish_interop(sqlite3_backup *b) { return sqlite3_backup_finish(b); }
int sqlite3_blob_close_interop(sqlite3_blob *b) { return sqlite3_blob_close(b); }

int sqlite3_create_function_interop(sqlite3 *db, const char *name, int args, int textRep, void *user,
    void (*func)(sqlite3_context *, int, sqlite3_value **), void (*step)(sqlite3_context *, int, sqlite3_value **),
    void (*final)(sqlite3_context *), int needCollSeq)
{
    return sqlite3_create_function(db, name, args, textRep, user, func, step, final);
}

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
