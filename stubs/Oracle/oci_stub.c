/*
 * Stand-in for the Oracle client library (libclntsh.so) for this project's runs and tests.
 *
 * Mono's System.Data.OracleClient P/Invokes "oci", which /etc/mono/config maps to libclntsh.so.
 * This library exports the OCI calls that assembly makes and answers them over SQLite: one
 * database file per TNS service name (<ORACLE_STUB_DATA>/<SERVICE>.db, created on first use
 * from schema.sql next to this library or ORACLE_STUB_SCHEMA), users checked against the
 * STUB_USERS table (ORA-01017 on a wrong user or password). The Oracle SQL these jobs send is
 * rewritten to SQLite (owner prefixes, DATE '..', SYSDATE, '' as NULL, ALTER TABLE ADD (..));
 * TO_DATE, TO_CHAR, NVL, DECODE, TRUNC are SQL functions; answers are typed by the declared
 * column type (NUMBER -> decimal, DATE -> DateTime, VARCHAR2 -> string). Anonymous PL/SQL
 * blocks of the form ConsultaFasecolda sends (record collection assignments, FOR loop, DML,
 * IF SQL%ROWCOUNT, COMMIT) are interpreted here. Nothing is answered from fixed replies.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <sqlite3.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>
#include <stdarg.h>
#include <stdint.h>
#include <time.h>
#include <errno.h>
#include <sys/stat.h>
#include <sys/types.h>

#define API __attribute__((visibility("default")))
typedef int sword;
enum { OK = 0, OK_INFO = 1, NO_DATA = 100, ERR = -1, BADH = -2 };
enum { HT_ENV = 1, HT_ERR = 2, HT_SVC = 3, HT_STMT = 4, HT_BIND = 5, HT_DEFINE = 6, HT_SRV = 8,
       HT_SES = 9, HT_TRANS = 10, DT_PARAM = 53 };
enum { ST_SELECT = 1, ST_UPDATE, ST_DELETE, ST_INSERT, ST_CREATE, ST_DROP, ST_ALTER, ST_BEGIN, ST_DECLARE };
enum { T_VARCHAR2 = 1, T_NUMBER = 2, T_DATE = 12, T_CHAR = 96 };

typedef struct { int type; int code; char msg[2048]; } Hdr;
typedef struct { Hdr h; char service[128]; int attached; } Srv;
typedef struct { Hdr h; char user[128], pwd[256]; sqlite3 *db; int in_txn, dirty; char owners[512]; } Ses;
typedef struct { Hdr h; Srv *srv; Ses *ses; } Svc;
typedef struct { int t; sqlite3_int64 i; double d; char *s; int n; } Val;
typedef struct {
    Hdr h; char name[128]; int dtype, size, prec, scale;
    void *buf; int bufsz, dty; short *ind; unsigned short *rlen;
} Col;
typedef struct { char name[64]; int pos; char *text; } Bind; /* text NULL = SQL NULL */
typedef struct {
    Hdr h; char *sql; int stype; Col *cols; int ncols; Val *rows; int nrows, cap, cur;
    int rowcount; Bind *binds; int nbinds;
} Stmt;

/* ---------- small helpers ---------- */
typedef struct { char *p; size_t n, cap; } Buf;
static void bput(Buf *b, const char *s, size_t n) {
    if (b->n + n + 1 > b->cap) { b->cap = (b->n + n + 1) * 2 + 64; b->p = realloc(b->p, b->cap); }
    memcpy(b->p + b->n, s, n); b->n += n; b->p[b->n] = 0;
}
static void bstr(Buf *b, const char *s) { bput(b, s, strlen(s)); }

static sword seterr(void *h, int code, const char *fmt, ...) {
    if (!h) return ERR;
    Hdr *e = h; char tmp[1900]; va_list ap; va_start(ap, fmt); vsnprintf(tmp, sizeof tmp, fmt, ap); va_end(ap);
    e->code = code;
    if (!strncmp(tmp, "ORA-", 4)) snprintf(e->msg, sizeof e->msg, "%s\n", tmp);
    else snprintf(e->msg, sizeof e->msg, "ORA-%05d: %s\n", code, tmp);
    return ERR;
}
static void upcase(char *s) { for (; *s; s++) *s = toupper((unsigned char)*s); }
static void slog(const char *fmt, ...) {
    const char *p = getenv("ORACLE_STUB_LOG"); if (!p || !*p) return;
    FILE *f = fopen(p, "a"); if (!f) return;
    va_list ap; va_start(ap, fmt); vfprintf(f, fmt, ap); va_end(ap); fputc('\n', f); fclose(f);
}

/* ---------- dates: stored as 'YYYY-MM-DD HH:MM:SS' text ---------- */
typedef struct { int Y, M, D, h, m, s; } DT;
static const char *MON[] = {"JAN","FEB","MAR","APR","MAY","JUN","JUL","AUG","SEP","OCT","NOV","DEC"};
static const char *MONES[] = {"ENE","FEB","MAR","ABR","MAY","JUN","JUL","AGO","SEP","OCT","NOV","DIC"};
static const char *MONTHS[] = {"JANUARY","FEBRUARY","MARCH","APRIL","MAY","JUNE","JULY","AUGUST",
                               "SEPTEMBER","OCTOBER","NOVEMBER","DECEMBER"};
static const char *DAYS[] = {"SUNDAY","MONDAY","TUESDAY","WEDNESDAY","THURSDAY","FRIDAY","SATURDAY"};
static int leap(int y) { return (y % 4 == 0 && y % 100 != 0) || y % 400 == 0; }
static int mdays(int y, int m) { static const int d[] = {31,28,31,30,31,30,31,31,30,31,30,31}; return m == 2 && leap(y) ? 29 : d[m - 1]; }
static int dow(int y, int m, int d) { static const int t[] = {0,3,2,5,0,3,5,1,4,6,2,4}; if (m < 3) y--; return (y + y/4 - y/100 + y/400 + t[m-1] + d) % 7; }
static int dt_ok(const DT *d) {
    return d->M >= 1 && d->M <= 12 && d->D >= 1 && d->D <= mdays(d->Y, d->M) && d->h >= 0 && d->h < 24 &&
           d->m >= 0 && d->m < 60 && d->s >= 0 && d->s < 60 && d->Y > 0 && d->Y < 10000;
}
static void dt_fmt(const DT *d, char *o) { sprintf(o, "%04d-%02d-%02d %02d:%02d:%02d", d->Y, d->M, d->D, d->h, d->m, d->s); }
/* 'YYYY-MM-DD[( |T)HH:MM[:SS[.fff]]]'; strict=1 wants the full 19-char stored form */
static int dt_parse(const char *s, DT *d, int strict) {
    int n = 0; memset(d, 0, sizeof *d);
    if (!s) return 0;
    if (sscanf(s, "%4d-%2d-%2d%n", &d->Y, &d->M, &d->D, &n) != 3 || n != 10) return 0;
    s += n;
    if (*s == ' ' || *s == 'T') {
        int k = 0; if (sscanf(s + 1, "%2d:%2d%n", &d->h, &d->m, &k) != 2 || k != 5) return 0;
        s += 1 + k;
        if (*s == ':') { if (sscanf(s + 1, "%2d%n", &d->s, &k) != 1 || k != 2) return 0; s += 3; }
        if (*s == '.') { s++; while (isdigit((unsigned char)*s)) s++; }
    } else if (strict) return 0;
    if (strict && *s) return 0;
    while (*s == ' ') s++;
    return !*s && dt_ok(d);
}
static void now_dt(DT *d) {
    time_t t = time(NULL); struct tm tm; localtime_r(&t, &tm);
    d->Y = tm.tm_year + 1900; d->M = tm.tm_mon + 1; d->D = tm.tm_mday; d->h = tm.tm_hour; d->m = tm.tm_min; d->s = tm.tm_sec;
}
static const char *ELEMS[] = {"YYYY","RRRR","HH24","HH12","MONTH","MON","DAY","DY","DD","D","YYY","YY","RR","MM",
                              "HH","MI","SS","AM","PM","FF","FM",NULL};
static int elem(const char *f, int *len) {
    for (int i = 0; ELEMS[i]; i++) { int n = strlen(ELEMS[i]); if (!strncasecmp(f, ELEMS[i], n)) { *len = n; return i; } }
    return -1;
}
static int month_of(const char *w, int n) {
    for (int i = 0; i < 12; i++) {
        if (n == 3 && (!strncasecmp(w, MON[i], 3) || !strncasecmp(w, MONES[i], 3))) return i + 1;
        if (n > 3 && (int)strlen(MONTHS[i]) == n && !strncasecmp(w, MONTHS[i], n)) return i + 1;
    }
    return 0;
}
/* TO_DATE(s, fmt): returns 0 or an ORA code, err gets the text */
static int to_date_fmt(const char *s, const char *f, DT *d, const char **err) {
    DT now; now_dt(&now); int pm = -1;
    d->Y = now.Y; d->M = now.M; d->D = 1; d->h = d->m = d->s = 0;
    while (*f) {
        int len, e = elem(f, &len);
        if (*f == '"') { f++; while (*f && *f != '"') { if (*s) s++; f++; } if (*f) f++; continue; }
        if (e < 0) { if (!isalnum((unsigned char)*s) && *s) s++; while (*s == ' ' && *f != ' ') s++; f++; continue; }
        f += len;
        const char *n = ELEMS[e];
        if (!strcmp(n, "FM")) continue;
        while (*s == ' ') s++;
        if (!strcmp(n, "MON") || !strcmp(n, "MONTH") || !strcmp(n, "DAY") || !strcmp(n, "DY") ||
            !strcmp(n, "AM") || !strcmp(n, "PM")) {
            const char *w = s; while (isalpha((unsigned char)*s) || *s == '.') s++;
            int wl = s - w;
            if (n[0] == 'A' || n[0] == 'P') { if (wl && toupper((unsigned char)*w) == 'P') pm = 1; else if (wl) pm = 0; }
            else if (n[0] == 'M') { int m = month_of(w, wl == 3 || n[3] == 0 ? 3 : wl); if (!m && wl > 3) m = month_of(w, 3);
                if (!m) { *err = "not a valid month"; return 1843; } d->M = m; }
            continue;
        }
        int max = !strcmp(n, "YYYY") || !strcmp(n, "RRRR") ? 4 : !strcmp(n, "YYY") ? 3 : !strcmp(n, "D") ? 1 : !strcmp(n, "FF") ? 9 : 2;
        int v = 0, k = 0;
        while (k < max && isdigit((unsigned char)*s)) { v = v * 10 + (*s++ - '0'); k++; }
        if (!k) { *err = "a non-numeric character was found where a numeric was expected"; return 1858; }
        if (!strcmp(n, "YYYY") || !strcmp(n, "RRRR")) d->Y = (k <= 2 && n[0] == 'R') ? (v < 50 ? 2000 + v : 1900 + v) : v;
        else if (!strcmp(n, "YY") || !strcmp(n, "YYY")) d->Y = (now.Y / 100) * 100 + v;
        else if (!strcmp(n, "RR")) d->Y = v < 50 ? 2000 + v : 1900 + v;
        else if (!strcmp(n, "MM")) { if (v < 1 || v > 12) { *err = "not a valid month"; return 1843; } d->M = v; }
        else if (!strcmp(n, "DD")) d->D = v;
        else if (!strncmp(n, "HH", 2)) d->h = v;
        else if (!strcmp(n, "MI")) d->m = v;
        else if (!strcmp(n, "SS")) d->s = v;
    }
    while (*s == ' ') s++;
    if (*s) { *err = "date format picture ends before converting entire input string"; return 1830; }
    if (pm >= 0) { if (d->h < 1 || d->h > 12) { *err = "hour must be between 1 and 12"; return 1849; } d->h = d->h % 12 + (pm ? 12 : 0); }
    if (d->D < 1 || d->D > mdays(d->Y, d->M)) { *err = "day of month must be between 1 and last day of month"; return 1847; }
    if (d->h > 23) { *err = "hour must be between 0 and 23"; return 1850; }
    if (d->m > 59) { *err = "minutes must be between 0 and 59"; return 1851; }
    if (d->s > 59) { *err = "seconds must be between 0 and 59"; return 1852; }
    return 0;
}
static void casefit(Buf *b, const char *word, const char *f) { /* JAN / Jan / jan following the picture's case */
    char w[16]; int i = 0;
    for (; word[i] && i < 15; i++) w[i] = isupper((unsigned char)f[0]) ? (i && islower((unsigned char)f[1]) ? tolower((unsigned char)word[i]) : word[i]) : tolower((unsigned char)word[i]);
    w[i] = 0; bstr(b, w);
}
static void to_char_fmt(const DT *d, const char *f, Buf *b) {
    char t[32]; int fm = 0;
    while (*f) {
        int len, e = elem(f, &len);
        if (*f == '"') { f++; while (*f && *f != '"') bput(b, f++, 1); if (*f) f++; continue; }
        if (e < 0) { bput(b, f++, 1); continue; }
        const char *n = ELEMS[e], *pic = f; f += len; t[0] = 0;
        if (!strcmp(n, "YYYY") || !strcmp(n, "RRRR")) sprintf(t, "%04d", d->Y);
        else if (!strcmp(n, "YYY")) sprintf(t, "%03d", d->Y % 1000);
        else if (!strcmp(n, "YY") || !strcmp(n, "RR")) sprintf(t, "%02d", d->Y % 100);
        else if (!strcmp(n, "MM")) sprintf(t, "%02d", d->M);
        else if (!strcmp(n, "DD")) sprintf(t, "%02d", d->D);
        else if (!strcmp(n, "D")) sprintf(t, "%d", dow(d->Y, d->M, d->D) + 1);
        else if (!strcmp(n, "HH24")) sprintf(t, "%02d", d->h);
        else if (!strcmp(n, "HH") || !strcmp(n, "HH12")) sprintf(t, "%02d", d->h % 12 ? d->h % 12 : 12);
        else if (!strcmp(n, "MI")) sprintf(t, "%02d", d->m);
        else if (!strcmp(n, "SS")) sprintf(t, "%02d", d->s);
        else if (!strcmp(n, "FF")) strcpy(t, "000000");
        else if (!strcmp(n, "AM") || !strcmp(n, "PM")) casefit(b, d->h < 12 ? "AM" : "PM", pic);
        else if (!strcmp(n, "MON")) casefit(b, MON[d->M - 1], pic);
        else if (!strcmp(n, "DY")) { char w[4]; memcpy(w, DAYS[dow(d->Y, d->M, d->D)], 3); w[3] = 0; casefit(b, w, pic); }
        else if (!strcmp(n, "MONTH") || !strcmp(n, "DAY")) {
            const char *w = n[0] == 'M' ? MONTHS[d->M - 1] : DAYS[dow(d->Y, d->M, d->D)];
            casefit(b, w, pic); if (!fm) for (int k = strlen(w); k < 9; k++) bput(b, " ", 1);
        } else if (!strcmp(n, "FM")) fm = !fm;
        bstr(b, t);
    }
}

/* ---------- SQL functions ---------- */
static void res_dt(sqlite3_context *c, const DT *d) { char o[32]; dt_fmt(d, o); sqlite3_result_text(c, o, -1, SQLITE_TRANSIENT); }
static void ora_err(sqlite3_context *c, int code, const char *m) { char o[256]; snprintf(o, sizeof o, "ORA-%05d: %s", code, m); sqlite3_result_error(c, o, -1); }
static int arg_dt(sqlite3_value *v, DT *d) { return sqlite3_value_type(v) == SQLITE_TEXT && dt_parse((const char *)sqlite3_value_text(v), d, 0); }
static void f_nvl(sqlite3_context *c, int n, sqlite3_value **a) { (void)n; sqlite3_result_value(c, sqlite3_value_type(a[0]) != SQLITE_NULL ? a[0] : a[1]); }
static void f_nvl2(sqlite3_context *c, int n, sqlite3_value **a) { (void)n; sqlite3_result_value(c, sqlite3_value_type(a[0]) != SQLITE_NULL ? a[1] : a[2]); }
static int same(sqlite3_value *x, sqlite3_value *y) {
    int tx = sqlite3_value_type(x), ty = sqlite3_value_type(y);
    if (tx == SQLITE_NULL || ty == SQLITE_NULL) return tx == ty;
    if (tx != SQLITE_TEXT && ty != SQLITE_TEXT) return sqlite3_value_double(x) == sqlite3_value_double(y);
    return !strcmp((const char *)sqlite3_value_text(x), (const char *)sqlite3_value_text(y));
}
static void f_decode(sqlite3_context *c, int n, sqlite3_value **a) {
    for (int i = 1; i + 1 < n; i += 2) if (same(a[0], a[i])) { sqlite3_result_value(c, a[i + 1]); return; }
    if (n % 2 == 0) sqlite3_result_value(c, a[n - 1]); else sqlite3_result_null(c);
}
static void f_sysdate(sqlite3_context *c, int n, sqlite3_value **a) { (void)n; (void)a; DT d; now_dt(&d); res_dt(c, &d); }
static void f_to_date(sqlite3_context *c, int n, sqlite3_value **a) {
    if (sqlite3_value_type(a[0]) == SQLITE_NULL) { sqlite3_result_null(c); return; }
    const char *s = (const char *)sqlite3_value_text(a[0]), *err = ""; DT d;
    if (n < 2 || sqlite3_value_type(a[1]) == SQLITE_NULL) {
        if (dt_parse(s, &d, 0)) { res_dt(c, &d); return; }
        int code = to_date_fmt(s, "DD-MON-RR", &d, &err); if (code) { ora_err(c, code, err); return; }
        res_dt(c, &d); return;
    }
    int code = to_date_fmt(s, (const char *)sqlite3_value_text(a[1]), &d, &err);
    if (code) ora_err(c, code, err); else res_dt(c, &d);
}
static void numtext(double v, char *o, size_t n) {
    snprintf(o, n, "%.15g", v);
    if (strchr(o, 'e')) { snprintf(o, n, "%.15f", v); char *p = o + strlen(o) - 1; while (*p == '0') *p-- = 0; if (*p == '.') *p = 0; }
}
static void f_to_char(sqlite3_context *c, int n, sqlite3_value **a) {
    int t = sqlite3_value_type(a[0]); DT d; char o[64];
    if (t == SQLITE_NULL) { sqlite3_result_null(c); return; }
    const char *f = n > 1 && sqlite3_value_type(a[1]) != SQLITE_NULL ? (const char *)sqlite3_value_text(a[1]) : NULL;
    if (t == SQLITE_TEXT && dt_parse((const char *)sqlite3_value_text(a[0]), &d, 1)) {
        Buf b = {0}; to_char_fmt(&d, f ? f : "DD-MON-RR", &b);
        sqlite3_result_text(c, b.p ? b.p : "", -1, SQLITE_TRANSIENT); free(b.p); return;
    }
    if (t == SQLITE_INTEGER && !f) { sqlite3_result_text(c, (const char *)sqlite3_value_text(a[0]), -1, SQLITE_TRANSIENT); return; }
    if (t != SQLITE_TEXT || f) {
        double v = sqlite3_value_double(a[0]); const char *dot = f ? strchr(f, '.') : NULL;
        if (dot) { int k = 0; for (dot++; *dot == '9' || *dot == '0'; dot++) k++; snprintf(o, sizeof o, "%.*f", k, v); }
        else if (f) snprintf(o, sizeof o, "%.0f", v); else numtext(v, o, sizeof o);
        sqlite3_result_text(c, o, -1, SQLITE_TRANSIENT); return;
    }
    sqlite3_result_value(c, a[0]);
}
static int is_number(const char *s, double *v) {
    char *e; while (*s == ' ') s++; if (!*s) return 0;
    *v = strtod(s, &e); while (*e == ' ') e++; return !*e;
}
static void f_to_number(sqlite3_context *c, int n, sqlite3_value **a) {
    (void)n; double v; int t = sqlite3_value_type(a[0]);
    if (t == SQLITE_NULL || t == SQLITE_INTEGER || t == SQLITE_FLOAT) { sqlite3_result_value(c, a[0]); return; }
    const char *s = (const char *)sqlite3_value_text(a[0]);
    if (!is_number(s, &v)) { ora_err(c, 1722, "invalid number"); return; }
    if (v == (double)(sqlite3_int64)v && !strchr(s, '.') && !strpbrk(s, "eE")) sqlite3_result_int64(c, (sqlite3_int64)v);
    else sqlite3_result_double(c, v);
}
static void f_trunc(sqlite3_context *c, int n, sqlite3_value **a) {
    DT d; int t = sqlite3_value_type(a[0]);
    if (t == SQLITE_NULL) { sqlite3_result_null(c); return; }
    if (arg_dt(a[0], &d)) {
        const char *f = n > 1 ? (const char *)sqlite3_value_text(a[1]) : "DD";
        d.h = d.m = d.s = 0;
        if (f && (!strncasecmp(f, "MM", 2) || !strncasecmp(f, "MON", 3))) d.D = 1;
        if (f && (toupper((unsigned char)f[0]) == 'Y' || toupper((unsigned char)f[0]) == 'R')) d.D = d.M = 1;
        res_dt(c, &d); return;
    }
    double v = sqlite3_value_double(a[0]), p = 1; int k = n > 1 ? sqlite3_value_int(a[1]) : 0;
    for (int i = 0; i < k; i++) p *= 10;
    v = (v < 0 ? -1 : 1) * (double)(sqlite3_int64)((v < 0 ? -v : v) * p + 1e-9) / p;
    if (k <= 0) sqlite3_result_int64(c, (sqlite3_int64)v); else sqlite3_result_double(c, v);
}
static void f_isdate(sqlite3_context *c, int n, sqlite3_value **a) { (void)n; DT d; sqlite3_result_int(c, sqlite3_value_type(a[0]) == SQLITE_TEXT && dt_parse((const char *)sqlite3_value_text(a[0]), &d, 1)); }
static void add_functions(sqlite3 *db) {
    int f = SQLITE_UTF8 | SQLITE_DETERMINISTIC | SQLITE_INNOCUOUS;
    sqlite3_create_function(db, "nvl", 2, f, 0, f_nvl, 0, 0);
    sqlite3_create_function(db, "ora_isdate", 1, f, 0, f_isdate, 0, 0);
    sqlite3_create_function(db, "nvl2", 3, f, 0, f_nvl2, 0, 0);
    sqlite3_create_function(db, "decode", -1, f, 0, f_decode, 0, 0);
    sqlite3_create_function(db, "sysdate", 0, SQLITE_UTF8 | SQLITE_INNOCUOUS, 0, f_sysdate, 0, 0);
    for (int n = 1; n <= 2; n++) {
        sqlite3_create_function(db, "to_date", n, f, 0, f_to_date, 0, 0);
        sqlite3_create_function(db, "to_char", n, f, 0, f_to_char, 0, 0);
        sqlite3_create_function(db, "to_number", n, f, 0, f_to_number, 0, 0);
        sqlite3_create_function(db, "trunc", n, f, 0, f_trunc, 0, 0);
    }
}

/* ---------- tokenizer and Oracle -> SQLite rewriting ---------- */
typedef struct { char k; const char *p; int n, line; } Tok; /* k: w ws/comment, i ident, q "ident", s 'str', n num, b bind, p punct */
static int tokenize(const char *s, int len, Tok **out) {
    int cap = 64, n = 0, line = 1; Tok *t = malloc(cap * sizeof *t); const char *e = s + len;
    while (s < e) {
        const char *st = s; char k;
        if (isspace((unsigned char)*s)) { k = 'w'; while (s < e && isspace((unsigned char)*s)) s++; }
        else if (s + 1 < e && s[0] == '-' && s[1] == '-') { k = 'w'; while (s < e && *s != '\n') s++; }
        else if (s + 1 < e && s[0] == '/' && s[1] == '*') { k = 'w'; s += 2; while (s + 1 < e && !(s[0] == '*' && s[1] == '/')) s++; s = s + 2 > e ? e : s + 2; }
        else if (isalpha((unsigned char)*s) || *s == '_' || (unsigned char)*s >= 0x80) { k = 'i'; while (s < e && (isalnum((unsigned char)*s) || *s == '_' || *s == '$' || *s == '#' || (unsigned char)*s >= 0x80)) s++; }
        else if (*s == '"') { k = 'q'; s++; while (s < e && *s != '"') s++; if (s < e) s++; }
        else if (*s == '\'') { k = 's'; s++; while (s < e) { if (*s == '\'') { if (s + 1 < e && s[1] == '\'') s += 2; else break; } else s++; } if (s < e) s++; }
        else if (isdigit((unsigned char)*s) || (*s == '.' && s + 1 < e && isdigit((unsigned char)s[1]))) {
            k = 'n'; while (s < e && isdigit((unsigned char)*s)) s++;
            if (s + 1 < e && *s == '.' && s[1] != '.') { s++; while (s < e && isdigit((unsigned char)*s)) s++; }
            if (s < e && (*s == 'e' || *s == 'E') && s + 1 < e && (isdigit((unsigned char)s[1]) || s[1] == '-' || s[1] == '+')) { s += 2; while (s < e && isdigit((unsigned char)*s)) s++; }
        }
        else if (*s == ':' && s + 1 < e && (isalnum((unsigned char)s[1]) || s[1] == '_')) { k = 'b'; s++; while (s < e && (isalnum((unsigned char)*s) || *s == '_')) s++; }
        else if (*s == '?') { k = 'b'; s++; }
        else {
            static const char *two[] = {":=", "..", "||", "<>", "!=", "<=", ">=", "=>", NULL};
            k = 'p'; s++;
            for (int i = 0; two[i]; i++) if (s < e && st[0] == two[i][0] && st[1] == two[i][1]) { s++; break; }
        }
        if (n == cap) t = realloc(t, (cap *= 2) * sizeof *t);
        t[n++] = (Tok){k, st, (int)(s - st), line};
        for (const char *q = st; q < s; q++) if (*q == '\n') line++;
    }
    *out = t; return n;
}
static int nx(Tok *t, int n, int i) { for (i++; i < n && t[i].k == 'w'; i++); return i; }
static int is(const Tok *t, const char *w) { return t->k == 'i' && t->n == (int)strlen(w) && !strncasecmp(t->p, w, t->n); }
static int isp(const Tok *t, const char *w) { return t->k == 'p' && t->n == (int)strlen(w) && !strncmp(t->p, w, t->n); }
static int is_owner(const char *owners, const Tok *t) {
    char w[80]; if (t->k != 'i' || t->n > 70) return 0;
    w[0] = ','; memcpy(w + 1, t->p, t->n); w[t->n + 1] = ','; w[t->n + 2] = 0; upcase(w);
    return strstr(owners, w) != NULL;
}
static int stmt_type(const char *sql, int len) {
    Tok *t; int n = tokenize(sql, len, &t), i = -1, r = 0;
    do i = nx(t, n, i); while (i < n && isp(&t[i], "("));
    if (i < n) {
        static const char *kw[] = {"", "SELECT", "UPDATE", "DELETE", "INSERT", "CREATE", "DROP", "ALTER", "BEGIN", "DECLARE"};
        for (int k = 1; k < 10; k++) if (is(&t[i], kw[k])) r = k;
        if (is(&t[i], "WITH")) r = ST_SELECT;
    }
    free(t); return r;
}
/* One column definition of CREATE TABLE / ALTER TABLE ADD, tokens [a,e): Oracle type names stay (SQLite
   accepts them), BYTE/CHAR length semantics go, and CHECKs make NUMBER, DATE and VARCHAR2(n) refuse
   what Oracle refuses (ORA-01722, ORA-01861, ORA-12899; see sqlerr). */
static void coldef(Buf *b, Tok *t, int n, int a, int e) {
    int f = nx(t, n, a - 1), ty = nx(t, n, f), len = 0; char col[80] = "", kind = 0;
    if (f >= e) return;
    if (is(&t[f], "CONSTRAINT") || is(&t[f], "PRIMARY") || is(&t[f], "UNIQUE") || is(&t[f], "CHECK") || is(&t[f], "FOREIGN")) {
        bput(b, t[a].p, t[e - 1].p + t[e - 1].n - t[a].p); return;
    }
    for (int i = a, last = 'w'; i < e; i++) {
        if (t[i].k == 'i' && (is(&t[i], "BYTE") || is(&t[i], "CHAR")) && last == 'n') continue;
        if (t[i].k != 'w') last = t[i].k;
        bput(b, t[i].p, t[i].n);
    }
    snprintf(col, sizeof col, "%.*s", t[f].k == 'q' ? t[f].n - 2 : t[f].n, t[f].p + (t[f].k == 'q'));
    if (ty < e && t[ty].k == 'i') {
        int pa = nx(t, n, ty), nu = nx(t, n, pa);
        if (pa < e && isp(&t[pa], "(") && nu < e && t[nu].k == 'n') len = atoi(t[nu].p);
        if (is(&t[ty], "NUMBER") || is(&t[ty], "NUMERIC") || is(&t[ty], "DECIMAL") || is(&t[ty], "INTEGER") ||
            is(&t[ty], "INT") || is(&t[ty], "SMALLINT") || is(&t[ty], "FLOAT")) kind = 'n';
        else if (is(&t[ty], "DATE")) kind = 'd';
        else if ((is(&t[ty], "VARCHAR2") || is(&t[ty], "VARCHAR") || is(&t[ty], "NVARCHAR2") || is(&t[ty], "CHAR") || is(&t[ty], "NCHAR")) && len) kind = 'l';
    }
    char c[300];
    if (kind == 'n') snprintf(c, sizeof c, " CONSTRAINT \"ora_num_%s\" CHECK (typeof(\"%s\") IN ('integer','real','null'))", col, col);
    else if (kind == 'd') snprintf(c, sizeof c, " CONSTRAINT \"ora_date_%s\" CHECK (\"%s\" IS NULL OR ora_isdate(\"%s\"))", col, col, col);
    else if (kind == 'l') snprintf(c, sizeof c, " CONSTRAINT \"ora_len_%d_%s\" CHECK (length(CAST(\"%s\" AS BLOB)) <= %d)", len, col, col, len);
    else return;
    bstr(b, c);
}
/* One Oracle statement to SQLite text (ALTER TABLE ADD (a, b) gives several statements) */
static char *rewrite(const char *owners, const char *sql, int len) {
    Tok *t; int n = tokenize(sql, len, &t); Buf b = {0};
    int f0 = nx(t, n, -1), f1 = nx(t, n, f0), f2 = nx(t, n, f1), create_p = -1;
    if (f2 < n && is(&t[f0], "ALTER") && is(&t[f1], "TABLE")) { /* ALTER TABLE [owner.]x ADD (c1 T1, c2 T2) */
        int nm = f2, a = nx(t, n, f2);
        if (a < n && isp(&t[a], ".")) { nm = nx(t, n, a); a = nx(t, n, nm); }
        int p = nx(t, n, a);
        if (a < n && is(&t[a], "ADD") && p < n && is(&t[p], "COLUMN")) p = nx(t, n, p);
        if (a < n && is(&t[a], "ADD") && p < n) {
            int paren = isp(&t[p], "("), depth = 0, st = paren ? p + 1 : p;
            for (int i = p; i <= n; i++) {
                if (i < n && isp(&t[i], "(")) depth++;
                if (i < n && isp(&t[i], ")")) depth--;
                if (i == n || (paren && ((depth == 1 && isp(&t[i], ",")) || (depth == 0 && isp(&t[i], ")"))))) {
                    bstr(&b, "ALTER TABLE "); bput(&b, t[nm].p, t[nm].n); bstr(&b, " ADD COLUMN ");
                    coldef(&b, t, n, st, i); bstr(&b, ";\n"); st = i + 1;
                    if (depth == 0) break;
                }
            }
            free(t); return b.p;
        }
    }
    if (f2 < n && is(&t[f0], "CREATE") && is(&t[f1], "TABLE")) {
        int q = nx(t, n, f2); if (q < n && isp(&t[q], ".")) q = nx(t, n, nx(t, n, q));
        if (q < n && isp(&t[q], "(")) create_p = q;
    }
    for (int i = 0; i < n; i++) {
        Tok *k = &t[i]; int j = nx(t, n, i);
        if (i == create_p) {                                       /* CREATE TABLE x ( column definitions ) */
            int depth = 0, st = i + 1; bstr(&b, "(");
            for (i = create_p; i < n; i++) {
                if (isp(&t[i], "(")) depth++;
                if (isp(&t[i], ")")) depth--;
                if ((depth == 1 && isp(&t[i], ",")) || (depth == 0 && isp(&t[i], ")"))) {
                    coldef(&b, t, n, st, i); bstr(&b, depth ? "," : ")"); st = i + 1;
                    if (!depth) break;
                }
            }
            continue;
        }
        if (i == f0 && is(k, "TRUNCATE") && f1 < n && is(&t[f1], "TABLE")) { bstr(&b, "DELETE FROM"); i = f1; continue; }
        if (k->k == 's' && k->n == 2) { bstr(&b, "NULL"); continue; }          /* '' is NULL in Oracle */
        if (isp(k, "/")) { bstr(&b, "*1.0/"); continue; }                      /* no integer division */
        if (k->k == 'i') {
            DT d; char lit[40];
            if ((is(k, "DATE") || is(k, "TIMESTAMP")) && j < n && t[j].k == 's' && t[j].n < 38) {
                memcpy(lit, t[j].p + 1, t[j].n - 2); lit[t[j].n - 2] = 0;
                if (dt_parse(lit, &d, 0)) { dt_fmt(&d, lit); bstr(&b, "'"); bstr(&b, lit); bstr(&b, "'"); i = j; continue; }
            }
            if ((is(k, "SYSDATE") || is(k, "SYSTIMESTAMP") || is(k, "CURRENT_DATE")) && !(j < n && isp(&t[j], "("))) { bstr(&b, "sysdate()"); continue; }
            if (is(k, "MINUS")) { bstr(&b, "EXCEPT"); continue; }
            if (f0 < n && is(&t[f0], "DROP") && (is(k, "PURGE") || is(k, "CASCADE") || is(k, "CONSTRAINTS"))) continue;
            if (k->n == 1 && toupper((unsigned char)k->p[0]) == 'N' && i + 1 < n && t[i + 1].k == 's') continue; /* N'..' */
            if (j < n && isp(&t[j], ".") && is_owner(owners, k)) { int m = nx(t, n, j); if (m < n && (t[m].k == 'i' || t[m].k == 'q')) { i = j; continue; } }
        }
        bput(&b, k->p, k->n);
    }
    free(t);
    if (!b.p) bstr(&b, "");
    return b.p;
}
/* schema.sql: Oracle-flavoured statements split on ';', each rewritten like any session's SQL */
static int exec_script(sqlite3 *db, const char *sql, char **em) {
    Tok *t; int n = tokenize(sql, strlen(sql), &t), st = 0, depth = 0, rc = 0;
    for (int i = 0; i <= n && !rc; i++) {
        if (i < n && isp(&t[i], "(")) depth++;
        if (i < n && isp(&t[i], ")")) depth--;
        if (i == n || (!depth && isp(&t[i], ";"))) {
            const char *a = i > st ? t[st].p : "", *e = i < n ? t[i].p : sql + strlen(sql);
            char *q = rewrite(",", a, e - a); rc = sqlite3_exec(db, q, 0, 0, em); free(q); st = i + 1;
        }
    }
    free(t); return rc;
}
/* SQLite error text -> Oracle code and message */
static sword sqlerr(void *eh, const char *m, int stype) {
    const char *p; char w[256] = "";
    if (!strncmp(m, "ORA-", 4)) return seterr(eh, atoi(m + 4), "%s", m);
    if ((p = strstr(m, "no such table: "))) return seterr(eh, 942, "table or view does not exist");
    if ((p = strstr(m, "no such column: ")) || (p = strstr(m, "no column named ")) || (p = strstr(m, "no such function: "))) {
        snprintf(w, sizeof w, "%s", strstr(p, ": ") ? strstr(p, ": ") + 2 : p + 16); upcase(w);
        if ((p = strchr(w, '.'))) { char q[256]; *(char *)p = 0; snprintf(q, sizeof q, "%s\".\"%s", w, p + 1); strcpy(w, q); }
        return seterr(eh, 904, "\"%s\": invalid identifier", w);
    }
    if (strstr(m, "already exists")) return seterr(eh, 955, "name is already used by an existing object");
    if (strstr(m, "duplicate column name")) return seterr(eh, 957, "duplicate column name");
    if ((p = strstr(m, "CHECK constraint failed: ora_"))) {
        int len = 0; char col[128] = ""; p += 29;
        if (!strncmp(p, "num_", 4)) return seterr(eh, 1722, "invalid number");
        if (!strncmp(p, "date_", 5)) return seterr(eh, 1861, "literal does not match format string");
        if (sscanf(p, "len_%d_%127s", &len, col) == 2) { upcase(col); return seterr(eh, 12899, "value too large for column \"%s\" (maximum: %d)", col, len); }
    }
    if (strstr(m, "CHECK constraint failed")) return seterr(eh, 2290, "check constraint violated");
    if (strstr(m, "UNIQUE constraint failed")) return seterr(eh, 1, "unique constraint violated");
    if ((p = strstr(m, "NOT NULL constraint failed: "))) { snprintf(w, sizeof w, "%s", p + 28); upcase(w); return seterr(eh, 1400, "cannot insert NULL into (%s)", w); }
    if (strstr(m, "values were supplied") || strstr(m, "values for")) {
        int a = 0, v = 0;
        if (sscanf(m, "table %*s has %d columns but %d values", &a, &v) == 2 || sscanf(m, "%d values for %d columns", &v, &a) == 2)
            return v > a ? seterr(eh, 913, "too many values") : seterr(eh, 947, "not enough values");
    }
    if (strstr(m, "incomplete input")) return seterr(eh, 936, "missing expression");
    if (strstr(m, "syntax error")) return stype ? seterr(eh, 933, "SQL command not properly ended") : seterr(eh, 900, "invalid SQL statement");
    if (strstr(m, "locked") || strstr(m, "busy")) return seterr(eh, 54, "resource busy and acquire with NOWAIT specified or timeout expired");
    if (strstr(m, "misuse of aggregate")) return seterr(eh, 934, "group function is not allowed here");
    return seterr(eh, 600, "internal error code, arguments: [sqlite], [%s]", m);
}

/* ---------- sessions and databases ---------- */
static const char *data_dir(void) { const char *d = getenv("ORACLE_STUB_DATA"); return d && *d ? d : "/tmp/oracle-stub"; }
static void mkdirs(const char *path) {
    char p[1024]; snprintf(p, sizeof p, "%s", path);
    for (char *q = p + 1; *q; q++) if (*q == '/') { *q = 0; mkdir(p, 0777); *q = '/'; }
    mkdir(p, 0777);
}
static char *read_file(const char *path) {
    FILE *f = fopen(path, "rb"); if (!f) return NULL;
    fseek(f, 0, SEEK_END); long n = ftell(f); fseek(f, 0, SEEK_SET);
    char *s = malloc(n + 1); s[fread(s, 1, n, f)] = 0; fclose(f); return s;
}
static void schema_path(char *out, size_t n) {
    const char *e = getenv("ORACLE_STUB_SCHEMA"); Dl_info di;
    if (e && *e) { snprintf(out, n, "%s", e); return; }
    if (dladdr((void *)schema_path, &di) && di.dli_fname) {
        snprintf(out, n, "%s", di.dli_fname); char *sl = strrchr(out, '/');
        if (sl) { snprintf(sl + 1, n - (sl + 1 - out), "schema.sql"); return; }
    }
    snprintf(out, n, "schema.sql");
}
static int exec(sqlite3 *db, const char *sql) { return sqlite3_exec(db, sql, 0, 0, 0); }
static sqlite3 *open_service(const char *service, void *eh) {
    char path[1200], sp[1024]; sqlite3 *db = NULL; int rc;
    mkdirs(data_dir());
    snprintf(path, sizeof path, "%s/%s.db", data_dir(), service);
    if (sqlite3_open_v2(path, &db, SQLITE_OPEN_READWRITE | SQLITE_OPEN_CREATE | SQLITE_OPEN_FULLMUTEX, NULL)) {
        seterr(eh, 1034, "ORACLE not available (cannot open %s)", path); sqlite3_close(db); return NULL;
    }
    sqlite3_busy_timeout(db, 15000);
    exec(db, "PRAGMA journal_mode=WAL");
    add_functions(db);
    if ((rc = exec(db, "BEGIN EXCLUSIVE"))) { seterr(eh, 1034, "ORACLE not available (%s)", sqlite3_errmsg(db)); sqlite3_close(db); return NULL; }
    sqlite3_stmt *st; int ver = 0;
    if (!sqlite3_prepare_v2(db, "PRAGMA user_version", -1, &st, 0) && sqlite3_step(st) == SQLITE_ROW) ver = sqlite3_column_int(st, 0);
    sqlite3_finalize(st);
    if (!ver) {
        schema_path(sp, sizeof sp); char *sql = read_file(sp), *em = NULL;
        if (!sql) { exec(db, "ROLLBACK"); seterr(eh, 1034, "ORACLE not available (schema script %s not found)", sp); sqlite3_close(db); return NULL; }
        if (exec_script(db, sql, &em) || exec(db, "PRAGMA user_version=1")) {
            seterr(eh, 1034, "ORACLE not available (schema script: %s)", em ? em : sqlite3_errmsg(db));
            sqlite3_free(em); free(sql); exec(db, "ROLLBACK"); sqlite3_close(db); return NULL;
        }
        free(sql);
    }
    exec(db, "COMMIT");
    exec(db, "PRAGMA case_sensitive_like=ON");
    return db;
}
static void txn_end(Ses *s, int commit) {
    if (s->db && s->in_txn) exec(s->db, commit ? "COMMIT" : "ROLLBACK");
    s->in_txn = s->dirty = 0;
}
static int txn_begin(Ses *s, void *eh) {
    if (s->in_txn) return 0;
    if (exec(s->db, "BEGIN IMMEDIATE")) { sqlerr(eh, sqlite3_errmsg(s->db), 1); return -1; }
    s->in_txn = 1; s->dirty = 0; return 0;
}

/* ---------- statements ---------- */
static void free_results(Stmt *st) {
    for (int i = 0; i < st->nrows * st->ncols; i++) free(st->rows[i].s);
    free(st->rows); free(st->cols); st->rows = NULL; st->cols = NULL; st->nrows = st->ncols = st->cap = st->cur = 0;
}
static int apply_binds(Stmt *st, sqlite3_stmt *q, void *eh) {
    int np = sqlite3_bind_parameter_count(q); char *done = calloc(np + 1, 1);
    for (int b = 0; b < st->nbinds; b++) {
        Bind *x = &st->binds[b]; int idx = x->pos;
        if (!idx) {
            char nm[70]; snprintf(nm, sizeof nm, "%s%s", x->name[0] == ':' ? "" : ":", x->name);
            idx = sqlite3_bind_parameter_index(q, nm);
            for (int k = 1; !idx && k <= np; k++) { const char *pn = sqlite3_bind_parameter_name(q, k); if (pn && !strcasecmp(pn, nm)) idx = k; }
        }
        if (idx < 1 || idx > np) { free(done); return seterr(eh, 1036, "illegal variable name/number"); }
        if (x->text) sqlite3_bind_text(q, idx, x->text, -1, SQLITE_TRANSIENT); else sqlite3_bind_null(q, idx);
        done[idx] = 1;
    }
    for (int k = 1; k <= np; k++) if (!done[k]) { free(done); return seterr(eh, 1008, "not all variables bound"); }
    free(done); return 0;
}
static void col_type(Col *c, const char *decl, Val *rows, int nrows, int ncols, int ci) {
    char d[64] = ""; int maxlen = 1, allnum = 1, alldate = 1, any = 0, p = 0, sc = -127;
    if (decl) { snprintf(d, sizeof d, "%s", decl); upcase(d); }
    for (int r = 0; r < nrows; r++) {
        Val *v = &rows[r * ncols + ci]; if (v->t == SQLITE_NULL) continue;
        any = 1; DT dt;
        if (v->t == SQLITE_TEXT) { allnum = 0; if (v->n > maxlen) maxlen = v->n; if (!dt_parse(v->s, &dt, 1)) alldate = 0; }
        else { alldate = 0; if (v->t == SQLITE_FLOAT && 24 > maxlen) maxlen = 24; else if (22 > maxlen) maxlen = 22; }
    }
    const char *par = strchr(d, '(');
    if (par) sscanf(par, "(%d,%d", &p, &sc);
    if (!strncmp(d, "NUMBER", 6) || !strncmp(d, "NUMERIC", 7) || !strncmp(d, "DECIMAL", 7) || strstr(d, "INT") ||
        !strncmp(d, "FLOAT", 5) || !strncmp(d, "REAL", 4) || !strncmp(d, "DOUBLE", 6) || (!*d && any && allnum)) {
        c->dtype = T_NUMBER; c->size = 22; c->prec = par ? p : 0; c->scale = par ? (sc == -127 ? 0 : sc) : -127;
    } else if (!strncmp(d, "DATE", 4) || !strncmp(d, "TIMESTAMP", 9) || (!*d && any && alldate)) {
        c->dtype = T_DATE; c->size = 7;
    } else {
        c->dtype = !strncmp(d, "CHAR", 4) || !strncmp(d, "NCHAR", 5) ? T_CHAR : T_VARCHAR2;
        c->size = par && p > maxlen ? p : maxlen;   /* declared length, or longer stored text */
        if (c->size > 32000) c->size = 32000;
    }
}
static sword materialize(Stmt *st, sqlite3_stmt *q, void *eh, sqlite3 *db) {
    int nc = sqlite3_column_count(q), rc; char **decl = calloc(nc, sizeof *decl);
    st->ncols = nc; st->cols = calloc(nc, sizeof(Col));
    for (int i = 0; i < nc; i++) {
        Col *c = &st->cols[i]; const char *nm = sqlite3_column_name(q, i); int k = 0;
        c->h.type = DT_PARAM;
        for (const char *p = nm; *p && k < 127; p++) if (!isspace((unsigned char)*p)) c->name[k++] = toupper((unsigned char)*p);
        if (!strcmp(c->name, "SYSDATE()")) c->name[7] = 0;
        decl[i] = sqlite3_column_decltype(q, i) ? strdup(sqlite3_column_decltype(q, i)) : NULL;
    }
    while ((rc = sqlite3_step(q)) == SQLITE_ROW) {
        if (st->nrows == st->cap) { st->cap = st->cap ? st->cap * 2 : 16; st->rows = realloc(st->rows, (size_t)st->cap * nc * sizeof(Val)); }
        Val *row = &st->rows[(size_t)st->nrows * nc];
        for (int i = 0; i < nc; i++) {
            Val *v = &row[i]; memset(v, 0, sizeof *v); v->t = sqlite3_column_type(q, i);
            if (v->t == SQLITE_INTEGER) v->i = sqlite3_column_int64(q, i);
            else if (v->t == SQLITE_FLOAT) v->d = sqlite3_column_double(q, i);
            else if (v->t != SQLITE_NULL) { v->n = sqlite3_column_bytes(q, i); v->s = malloc(v->n + 1); memcpy(v->s, sqlite3_column_text(q, i), v->n); v->s[v->n] = 0; v->t = SQLITE_TEXT; }
        }
        st->nrows++;
    }
    for (int i = 0; i < nc; i++) { col_type(&st->cols[i], decl[i], st->rows, st->nrows, nc, i); free(decl[i]); }
    free(decl);
    if (rc != SQLITE_DONE) return sqlerr(eh, sqlite3_errmsg(db), ST_SELECT);
    return OK;
}
/* Runs SQLite text (one or more statements); SELECT results are kept in st. */
static sword run_sql(Stmt *st, Ses *s, const char *sql, void *eh, int *changes) {
    const char *tail = sql; sqlite3_stmt *q; *changes = 0;
    while (tail && *tail) {
        if (sqlite3_prepare_v2(s->db, tail, -1, &q, &tail)) return sqlerr(eh, sqlite3_errmsg(s->db), st->stype);
        if (!q) continue;
        sword r = apply_binds(st, q, eh);
        if (r == OK) {
            if (sqlite3_column_count(q) > 0 && sqlite3_stmt_readonly(q)) r = materialize(st, q, eh, s->db);
            else {
                int rc; while ((rc = sqlite3_step(q)) == SQLITE_ROW);
                if (rc != SQLITE_DONE) r = sqlerr(eh, sqlite3_errmsg(s->db), st->stype);
                else if (st->stype >= ST_UPDATE && st->stype <= ST_INSERT) *changes += sqlite3_changes(s->db);
            }
        }
        sqlite3_finalize(q);
        if (r != OK) return r;
    }
    return OK;
}

/* ---------- PL/SQL: the anonymous block form ConsultaFasecolda sends ---------- */
typedef struct { char name[64]; char **fields; int nf; } RecT;
typedef struct { char name[64]; RecT *rt; long *idx; char ***vals; int n; } Coll;
typedef struct { int ref_coll, field; int idx_const; long idx; char var[64]; } Ref;
typedef struct Node { int kind, line, a, b, op; long num; char var[64], lo[64], hi[64];
    struct Node *body, *els, *next; Ref *refs; int nrefs; sqlite3_stmt *q; int coll, field; long idx; char *val; } Node;
enum { N_ASSIGN, N_FOR, N_IF, N_DML, N_COMMIT, N_ROLLBACK, N_NULL };
typedef struct {
    Tok *t; int n, i; Ses *s; void *eh; Stmt *st;
    RecT rt[8]; int nrt; char tt[8][64], ttr[8][64]; int ntt; Coll co[8]; int nco;
    char lv[8][64]; long lval[8]; int nlv; int rowcount; int err;
} Pl;
static int perr(Pl *p, const char *fmt, ...) {
    char m[512]; va_list ap; va_start(ap, fmt); vsnprintf(m, sizeof m, fmt, ap); va_end(ap);
    int line = p->i < p->n ? p->t[p->i].line : 0;
    if (!p->err) seterr(p->eh, 6550, "ORA-06550: line %d, column 1:\n%s", line, m);
    p->err = 1; return -1;
}
static Tok *cur(Pl *p) { static Tok eof = {'w', "", 0, 0}; return p->i < p->n ? &p->t[p->i] : &eof; }
static void adv(Pl *p) { p->i = nx(p->t, p->n, p->i); }
static int want(Pl *p, const char *w) {
    Tok *t = cur(p);
    if ((t->k == 'i' && is(t, w)) || (t->k == 'p' && isp(t, w))) { adv(p); return 0; }
    return perr(p, "PLS-00103: Encountered the symbol \"%.*s\" when expecting \"%s\"", t->n ? t->n : 3, t->n ? t->p : "EOF", w);
}
static void tokname(Tok *t, char *o) { int n = t->n > 63 ? 63 : t->n; memcpy(o, t->p, n); o[n] = 0; upcase(o); }
static int find_coll(Pl *p, Tok *t) { char nm[64]; tokname(t, nm); for (int i = 0; i < p->nco; i++) if (!strcmp(p->co[i].name, nm)) return i; return -1; }
static int find_field(RecT *r, Tok *t) { char nm[64]; tokname(t, nm); for (int i = 0; i < r->nf; i++) if (!strcmp(r->fields[i], nm)) return i; return -1; }
static void free_nodes(Node *x) {
    while (x) { Node *nx2 = x->next; free_nodes(x->body); free_nodes(x->els); free(x->refs); free(x->val); if (x->q) sqlite3_finalize(x->q); free(x); x = nx2; }
}
static int parse_decls(Pl *p) {
    while (p->i < p->n && !is(cur(p), "BEGIN")) {
        if (is(cur(p), "TYPE")) {
            adv(p); char nm[64]; tokname(cur(p), nm); adv(p); if (want(p, "IS")) return -1;
            if (is(cur(p), "RECORD")) {
                adv(p); if (want(p, "(") || p->nrt >= 8) return -1;
                RecT *r = &p->rt[p->nrt++]; strcpy(r->name, nm); r->fields = NULL; r->nf = 0;
                int depth = 1, expect = 1;
                while (p->i < p->n && depth > 0) {
                    Tok *t = cur(p);
                    if (isp(t, "(")) depth++; else if (isp(t, ")")) depth--;
                    else if (depth == 1 && isp(t, ",")) expect = 1;
                    else if (expect && depth == 1 && t->k == 'i') { r->fields = realloc(r->fields, (r->nf + 1) * sizeof(char *)); r->fields[r->nf] = malloc(64); tokname(t, r->fields[r->nf++]); expect = 0; }
                    adv(p);
                }
            } else if (is(cur(p), "TABLE")) {
                adv(p); if (want(p, "OF") || p->ntt >= 8) return -1;
                strcpy(p->tt[p->ntt], nm); tokname(cur(p), p->ttr[p->ntt++]);
            }
            while (p->i < p->n && !isp(cur(p), ";")) adv(p);
            if (want(p, ";")) return -1;
        } else {
            char nm[64], ty[64]; tokname(cur(p), nm); adv(p); tokname(cur(p), ty);
            for (int k = 0; k < p->ntt; k++) if (!strcmp(p->tt[k], ty) && p->nco < 8) {
                Coll *c = &p->co[p->nco++]; memset(c, 0, sizeof *c); strcpy(c->name, nm);
                for (int r = 0; r < p->nrt; r++) if (!strcmp(p->rt[r].name, p->ttr[k])) c->rt = &p->rt[r];
                if (!c->rt) return perr(p, "PLS-00201: identifier '%s' must be declared", p->ttr[k]);
            }
            while (p->i < p->n && !isp(cur(p), ";")) adv(p);
            if (want(p, ";")) return -1;
        }
    }
    return 0;
}
static Node *parse_stmts(Pl *p);
static int parse_bound(Pl *p, char *o) {   /* NUMBER | coll.FIRST | coll.LAST | coll.COUNT */
    Tok *t = cur(p); int n = t->n > 60 ? 60 : t->n; memcpy(o, t->p, n); o[n] = 0; adv(p);
    if (isp(cur(p), ".")) { adv(p); strcat(o, "."); tokname(cur(p), o + strlen(o)); adv(p); }
    upcase(o); return 0;
}
static Node *parse_stmt(Pl *p) {
    Node *x = calloc(1, sizeof *x); Tok *t = cur(p); x->line = t->line;
    if (is(t, "FOR")) {
        x->kind = N_FOR; adv(p); tokname(cur(p), x->var); adv(p);
        if (want(p, "IN")) goto bad;
        parse_bound(p, x->lo); if (want(p, "..")) goto bad; parse_bound(p, x->hi);
        if (want(p, "LOOP")) goto bad;
        x->body = parse_stmts(p); if (p->err || want(p, "END") || want(p, "LOOP") || want(p, ";")) goto bad;
    } else if (is(t, "IF")) {
        x->kind = N_IF; adv(p);
        if (want(p, "SQL") || want(p, "%")) goto bad;
        if (is(cur(p), "ROWCOUNT")) {
            adv(p); Tok *o = cur(p); x->op = o->p[0] == '=' ? 0 : o->p[0] == '>' ? (o->n == 2 ? 4 : 2) : o->p[0] == '<' ? (o->n == 2 ? (o->p[1] == '>' ? 1 : 5) : 3) : 1;
            adv(p); x->num = strtol(cur(p)->p, NULL, 10); adv(p);
        } else if (is(cur(p), "FOUND")) { adv(p); x->op = 2; x->num = 0; }
        else if (is(cur(p), "NOTFOUND")) { adv(p); x->op = 0; x->num = 0; }
        else goto bad;
        if (want(p, "THEN")) goto bad;
        x->body = parse_stmts(p);
        if (!p->err && is(cur(p), "ELSE")) { adv(p); x->els = parse_stmts(p); }
        if (p->err || want(p, "END") || want(p, "IF") || want(p, ";")) goto bad;
    } else if (is(t, "COMMIT") || is(t, "ROLLBACK") || is(t, "NULL")) {
        x->kind = is(t, "COMMIT") ? N_COMMIT : is(t, "NULL") ? N_NULL : N_ROLLBACK; adv(p);
        if (is(cur(p), "WORK")) adv(p);
        if (want(p, ";")) goto bad;
    } else if (is(t, "UPDATE") || is(t, "INSERT") || is(t, "DELETE") || is(t, "MERGE")) {
        x->kind = N_DML; x->a = p->i; int depth = 0;
        while (p->i < p->n && !(depth == 0 && isp(cur(p), ";"))) { if (isp(cur(p), "(")) depth++; if (isp(cur(p), ")")) depth--; adv(p); }
        x->b = p->i; if (want(p, ";")) goto bad;
    } else if (t->k == 'i' && find_coll(p, t) >= 0) {   /* coll(N).field := 'literal' | NULL | number; */
        x->kind = N_ASSIGN; x->coll = find_coll(p, t); adv(p);
        if (want(p, "(")) goto bad;
        int neg = isp(cur(p), "-"); if (neg) adv(p);
        x->idx = strtol(cur(p)->p, NULL, 10) * (neg ? -1 : 1); if (cur(p)->k != 'n') { perr(p, "PLS-00103: only literal indexes are supported"); goto bad; }
        adv(p); if (want(p, ")") || want(p, ".")) goto bad;
        x->field = find_field(p->co[x->coll].rt, cur(p));
        if (x->field < 0) { char nm[64]; tokname(cur(p), nm); perr(p, "PLS-00302: component '%s' must be declared", nm); goto bad; }
        adv(p); if (want(p, ":=")) goto bad;
        Tok *v = cur(p);
        if (v->k == 's') {
            Buf b = {0}; for (int k = 1; k < v->n - 1; k++) { bput(&b, v->p + k, 1); if (v->p[k] == '\'') k++; }
            x->val = b.p;                                   /* '' stays NULL */
        } else if (v->k == 'n' || isp(v, "-")) { Buf b = {0}; if (isp(v, "-")) { bstr(&b, "-"); adv(p); v = cur(p); } bput(&b, v->p, v->n); x->val = b.p; }
        else if (!is(v, "NULL")) { perr(p, "PLS-00103: Encountered the symbol \"%.*s\"", v->n, v->p); goto bad; }
        adv(p); if (want(p, ";")) goto bad;
    } else {
        perr(p, "PLS-00103: Encountered the symbol \"%.*s\" when expecting one of the following: begin case declare exit for goto if loop mod null raise return select update while with", t->n ? t->n : 3, t->n ? t->p : "EOF");
        goto bad;
    }
    return x;
bad:
    free_nodes(x); p->err = 1; return NULL;
}
static Node *parse_stmts(Pl *p) {
    Node *head = NULL, **tail = &head;
    while (p->i < p->n && !p->err && !is(cur(p), "END") && !is(cur(p), "ELSE") && !is(cur(p), "EXCEPTION")) {
        Node *x = parse_stmt(p); if (!x) break; *tail = x; tail = &x->next;
    }
    if (p->i < p->n && is(cur(p), "EXCEPTION") && !p->err) perr(p, "PLS-00103: EXCEPTION handlers are not supported by this stand-in");
    return head;
}
static long *loopvar(Pl *p, const char *nm) { for (int k = p->nlv - 1; k >= 0; k--) if (!strcmp(p->lv[k], nm)) return &p->lval[k]; return NULL; }
static int bound(Pl *p, const char *b, long *out) {
    char *dot = strchr(b, '.'); long *lv;
    if (!dot) { if ((lv = loopvar(p, b))) { *out = *lv; return 0; } char *e; *out = strtol(b, &e, 10); return *e ? -1 : 0; }
    char nm[64]; snprintf(nm, sizeof nm, "%.*s", (int)(dot - b), b);
    for (int i = 0; i < p->nco; i++) if (!strcmp(p->co[i].name, nm)) {
        Coll *c = &p->co[i];
        if (!strcmp(dot + 1, "COUNT")) { *out = c->n; return 0; }
        if (!c->n) return 1;                               /* FIRST/LAST of an empty collection is NULL */
        long v = c->idx[0]; for (int k = 1; k < c->n; k++) if (strcmp(dot + 1, "FIRST") ? c->idx[k] > v : c->idx[k] < v) v = c->idx[k];
        *out = v; return 0;
    }
    return -1;
}
static int prep_dml(Pl *p, Node *x) {   /* coll(i).field -> ?, then the usual rewriting */
    Buf b = {0};
    for (int i = x->a; i < x->b; i++) {
        Tok *t = &p->t[i]; int c = t->k == 'i' ? find_coll(p, t) : -1, j1, j2, j3, j4;
        if (c >= 0 && (j1 = nx(p->t, p->n, i)) < x->b && isp(&p->t[j1], "(") && (j2 = nx(p->t, p->n, j1)) < x->b &&
            (j3 = nx(p->t, p->n, nx(p->t, p->n, j2))) < x->b && isp(&p->t[j3], ".") && (j4 = nx(p->t, p->n, j3)) < x->b) {
            Ref r = {c, find_field(p->co[c].rt, &p->t[j4]), p->t[j2].k == 'n', strtol(p->t[j2].p, NULL, 10), ""};
            if (r.field < 0) { char nm[64]; tokname(&p->t[j4], nm); free(b.p); p->i = j4; return perr(p, "PLS-00302: component '%s' must be declared", nm); }
            tokname(&p->t[j2], r.var);
            x->refs = realloc(x->refs, (x->nrefs + 1) * sizeof(Ref)); x->refs[x->nrefs++] = r;
            bstr(&b, "?"); i = j4; continue;
        }
        bput(&b, t->p, t->n);
    }
    char *sql = rewrite(p->s->owners, b.p ? b.p : "", b.n); free(b.p);
    int rc = sqlite3_prepare_v2(p->s->db, sql, -1, &x->q, NULL); free(sql);
    if (rc) { sqlerr(p->eh, sqlite3_errmsg(p->s->db), 1); Hdr *e = p->eh; char m[1900]; snprintf(m, sizeof m, "%.1800s", e->msg);
        m[strcspn(m, "\n")] = 0; seterr(p->eh, 6550, "ORA-06550: line %d, column 1:\nPL/SQL: %s\nORA-06550: line %d, column 1:\nPL/SQL: SQL Statement ignored", x->line, m, x->line);
        p->err = 1; return -1; }
    return 0;
}
static int run_nodes(Pl *p, Node *x) {
    for (; x && !p->err; x = x->next) {
        if (x->kind == N_ASSIGN) {
            Coll *c = &p->co[x->coll]; int k;
            for (k = 0; k < c->n && c->idx[k] != x->idx; k++);
            if (k == c->n) { c->idx = realloc(c->idx, (c->n + 1) * sizeof(long)); c->vals = realloc(c->vals, (c->n + 1) * sizeof(char **));
                c->idx[k] = x->idx; c->vals[k] = calloc(c->rt->nf, sizeof(char *)); c->n++; }
            free(c->vals[k][x->field]); c->vals[k][x->field] = x->val ? strdup(x->val) : NULL;
        } else if (x->kind == N_FOR) {
            long lo, hi; int a = bound(p, x->lo, &lo), b = bound(p, x->hi, &hi);
            if (a < 0 || b < 0) { perr(p, "PLS-00201: identifier '%s' must be declared", a < 0 ? x->lo : x->hi); return -1; }
            if (a || b) { seterr(p->eh, 6502, "PL/SQL: numeric or value error\nORA-06512: at line %d", x->line); p->err = 1; return -1; }
            if (p->nlv >= 8) return -1;
            strcpy(p->lv[p->nlv], x->var); p->nlv++;
            for (long i = lo; i <= hi && !p->err; i++) { p->lval[p->nlv - 1] = i; run_nodes(p, x->body); }
            p->nlv--;
        } else if (x->kind == N_IF) {
            long r = p->rowcount, v = x->num;
            int ok = x->op == 0 ? r == v : x->op == 1 ? r != v : x->op == 2 ? r > v : x->op == 3 ? r < v : x->op == 4 ? r >= v : r <= v;
            run_nodes(p, ok ? x->body : x->els);
        } else if (x->kind == N_DML) {
            if (!x->q && prep_dml(p, x)) return -1;
            if (txn_begin(p->s, p->eh)) { p->err = 1; return -1; }
            sqlite3_reset(x->q); sqlite3_clear_bindings(x->q);
            for (int r = 0; r < x->nrefs; r++) {
                Ref *f = &x->refs[r]; Coll *c = &p->co[f->ref_coll]; long idx = f->idx, *lv; int k;
                if (!f->idx_const) { if (!(lv = loopvar(p, f->var))) { perr(p, "PLS-00201: identifier '%s' must be declared", f->var); return -1; } idx = *lv; }
                for (k = 0; k < c->n && c->idx[k] != idx; k++);
                if (k == c->n) { seterr(p->eh, 1403, "no data found\nORA-06512: at line %d", x->line); p->err = 1; return -1; }
                if (c->vals[k][f->field]) sqlite3_bind_text(x->q, r + 1, c->vals[k][f->field], -1, SQLITE_TRANSIENT);
            }
            int rc; while ((rc = sqlite3_step(x->q)) == SQLITE_ROW);
            if (rc != SQLITE_DONE) { sqlerr(p->eh, sqlite3_errmsg(p->s->db), 1); Hdr *e = p->eh;
                size_t l = strlen(e->msg); snprintf(e->msg + l, sizeof e->msg - l, "ORA-06512: at line %d\n", x->line); p->err = 1; return -1; }
            p->rowcount = sqlite3_changes(p->s->db); p->s->dirty = 1;
        } else if (x->kind == N_COMMIT || x->kind == N_ROLLBACK) {
            if (p->s->in_txn) { exec(p->s->db, "RELEASE plsql"); txn_end(p->s, x->kind == N_COMMIT); }
            if (txn_begin(p->s, p->eh) || exec(p->s->db, "SAVEPOINT plsql")) { p->err = 1; return -1; }
        }
    }
    return p->err ? -1 : 0;
}
static sword run_plsql(Stmt *st, Ses *s, void *eh) {
    Pl p; memset(&p, 0, sizeof p); p.s = s; p.eh = eh; p.st = st;
    p.n = tokenize(st->sql, strlen(st->sql), &p.t); p.i = nx(p.t, p.n, -1);
    Node *body = NULL; sword r = OK;
    if (is(cur(&p), "DECLARE")) { adv(&p); parse_decls(&p); }
    if (!p.err && !want(&p, "BEGIN")) { body = parse_stmts(&p); if (!p.err) want(&p, "END"); }
    if (!p.err && p.i < p.n && !isp(cur(&p), ";")) perr(&p, "PLS-00103: Encountered the symbol \"%.*s\"", cur(&p)->n, cur(&p)->p);
    if (!p.err) {
        int dirty0 = s->dirty;
        if (txn_begin(s, eh) || exec(s->db, "SAVEPOINT plsql")) p.err = 1;
        else if (run_nodes(&p, body)) {
            exec(s->db, "ROLLBACK TO plsql"); exec(s->db, "RELEASE plsql");
            if (!(s->dirty = dirty0)) txn_end(s, 0);
        } else { exec(s->db, "RELEASE plsql"); if (!s->dirty) txn_end(s, 1); }
    }
    if (p.err) r = ERR;
    free_nodes(body);
    for (int i = 0; i < p.nrt; i++) { for (int k = 0; k < p.rt[i].nf; k++) free(p.rt[i].fields[k]); free(p.rt[i].fields); }
    for (int i = 0; i < p.nco; i++) { for (int k = 0; k < p.co[i].n; k++) { for (int f = 0; f < p.co[i].rt->nf; f++) free(p.co[i].vals[k][f]); free(p.co[i].vals[k]); } free(p.co[i].vals); free(p.co[i].idx); }
    free(p.t);
    st->rowcount = 1;
    return r;
}

/* ---------- OCI: handles ---------- */
API sword OCIEnvCreate(void **envhpp, unsigned mode, void *ctxp, void *m, void *r, void *f, size_t xtra, void **usrmempp) {
    (void)mode; (void)ctxp; (void)m; (void)r; (void)f; (void)xtra; (void)usrmempp;
    Hdr *h = calloc(1, sizeof(Hdr)); h->type = HT_ENV; *envhpp = h; return OK;
}
API sword OCIHandleAlloc(void *parent, void **hndlpp, unsigned type, size_t xtra, void **usrmempp) {
    (void)parent; (void)xtra; (void)usrmempp;
    size_t sz = type == HT_SVC ? sizeof(Svc) : type == HT_SRV ? sizeof(Srv) : type == HT_SES ? sizeof(Ses) : type == HT_STMT ? sizeof(Stmt) : sizeof(Hdr);
    Hdr *h = calloc(1, sz); h->type = type; *hndlpp = h; return OK;
}
API sword OCIHandleFree(void *h, unsigned type) {
    (void)type; if (!h) return BADH;
    Hdr *x = h;
    if (x->type == HT_STMT) { Stmt *st = h; free_results(st); free(st->sql); for (int i = 0; i < st->nbinds; i++) free(st->binds[i].text); free(st->binds); }
    if (x->type == HT_SES && ((Ses *)h)->db) { sqlite3_close(((Ses *)h)->db); }
    x->type = 0; free(h); return OK;
}
API sword OCIDescriptorAlloc(void *parent, void **descpp, unsigned type, size_t xtra, void **usrmempp) {
    (void)parent; (void)xtra; (void)usrmempp; Hdr *h = calloc(1, sizeof(Hdr)); h->type = type; *descpp = h; return OK;
}
API sword OCIDescriptorFree(void *d, unsigned type) { if (d && type != DT_PARAM) free(d); return OK; }
API sword OCIErrorGet(void *hndlp, unsigned recordno, char *sqlstate, int *errcodep, char *bufp, unsigned bufsiz, unsigned type) {
    (void)sqlstate; (void)type; Hdr *h = hndlp;
    if (errcodep) *errcodep = 0;
    if (!h || !h->code || recordno != 1) { if (bufp && bufsiz) bufp[0] = 0; return NO_DATA; }
    if (errcodep) *errcodep = h->code;
    if (bufp && bufsiz) snprintf(bufp, bufsiz, "%s", h->msg);
    return OK;
}
API sword OCIAttrSet(void *trg, unsigned htype, void *attr, unsigned size, unsigned atype, void *errhp) {
    (void)size; (void)errhp;
    if (htype == HT_SES && (atype == 22 || atype == 23)) {
        Ses *s = trg; snprintf(atype == 22 ? s->user : s->pwd, atype == 22 ? sizeof s->user : sizeof s->pwd, "%s", attr ? (char *)attr : "");
    } else if (htype == HT_SVC && atype == 6) ((Svc *)trg)->srv = attr;
    else if (htype == HT_SVC && atype == 7) ((Svc *)trg)->ses = attr;
    return OK;
}
API sword OCIAttrGet(void *trg, unsigned htype, void *attr, unsigned *sizep, unsigned atype, void *errhp) {
    if (!trg || !attr) return BADH;
    if (htype == HT_STMT) {
        Stmt *st = trg;
        if (atype == 18) { *(unsigned *)attr = st->ncols; return OK; }
        if (atype == 24) { *(unsigned short *)attr = st->stype; return OK; }
        if (atype == 9) { *(unsigned *)attr = st->rowcount; return OK; }
    } else if (htype == DT_PARAM) {
        Col *c = trg;
        switch (atype) {
        case 1: *(unsigned short *)attr = c->size; return OK;
        case 2: *(unsigned short *)attr = c->dtype; return OK;
        case 4: *(char **)attr = c->name; if (sizep) *sizep = strlen(c->name); return OK;
        case 5: *(unsigned char *)attr = c->prec; return OK;
        case 6: *(signed char *)attr = c->scale; return OK;
        case 7: *(unsigned char *)attr = 1; return OK;
        }
    }
    return seterr(errhp, 24315, "illegal attribute type");
}
API sword OCIServerAttach(void *srvhp, void *errhp, const char *dblink, int len, unsigned mode) {
    (void)len; (void)mode; Srv *s = srvhp; char v[256] = ""; const char *p, *svc = getenv("ORACLE_STUB_SERVICES");
    if (!dblink) dblink = "";
    if ((p = strcasestr(dblink, "SERVICE_NAME")) || (p = strcasestr(dblink, "SID"))) {
        const char *h = strcasestr(dblink, "HOST");
        if (h && (h = strchr(h, '='))) { h++; while (*h == ' ') h++; if (*h == ')') return seterr(errhp, 12545, "Connect failed because target host or object does not exist"); }
        p = strchr(p, '='); if (!p) p = "";
        else { p++; while (*p == ' ') p++; }
        int n = strcspn(p, ") "); snprintf(v, sizeof v, "%.*s", n, p);
        if (!*v) return seterr(errhp, 12504, "TNS:listener was not given the SERVICE_NAME in CONNECT_DATA");
    } else {
        p = strrchr(dblink, '/'); p = p ? p + 1 : dblink; while (*p == ' ') p++;
        snprintf(v, sizeof v, "%.*s", (int)strcspn(p, " :"), p);
    }
    upcase(v);
    for (char *q = v; *q; q++) if (!isalnum((unsigned char)*q) && *q != '_' && *q != '.' && *q != '-') { *v = 0; break; }
    if (!*v) return seterr(errhp, 12154, "TNS:could not resolve the connect identifier specified");
    if (svc && *svc) {
        char list[1024], want[300]; snprintf(list, sizeof list, ",%s,", svc); upcase(list); snprintf(want, sizeof want, ",%s,", v);
        for (char *q = list; *q; q++) if (*q == ' ') *q = ',';
        if (!strstr(list, want)) return seterr(errhp, 12514, "TNS:listener does not currently know of service requested in connect descriptor");
    }
    snprintf(s->service, sizeof s->service, "%s", v); s->attached = 1; s->h.code = 0;
    slog("attach %s", v);
    return OK;
}
API sword OCIServerDetach(void *srvhp, void *errhp, unsigned mode) { (void)errhp; (void)mode; if (srvhp) ((Srv *)srvhp)->attached = 0; return OK; }
API sword OCISessionBegin(void *svchp, void *errhp, void *usrhp, unsigned credt, unsigned mode) {
    (void)credt; (void)mode; Svc *sv = svchp; Ses *s = usrhp;
    if (!sv || !sv->srv || !sv->srv->attached) return seterr(errhp, 3114, "not connected to ORACLE");
    if (!*s->pwd) return seterr(errhp, 1005, "null password given; logon denied");
    sqlite3 *db = open_service(sv->srv->service, errhp); if (!db) return ERR;
    sqlite3_stmt *q; int ok = 0;
    if (!sqlite3_prepare_v2(db, "SELECT PASSWORD FROM STUB_USERS WHERE upper(USERNAME)=upper(?1)", -1, &q, 0)) {
        sqlite3_bind_text(q, 1, s->user, -1, SQLITE_STATIC);
        if (sqlite3_step(q) == SQLITE_ROW && sqlite3_column_text(q, 0) && !strcmp((const char *)sqlite3_column_text(q, 0), s->pwd)) ok = 1;
        sqlite3_finalize(q);
    }
    if (!ok) { sqlite3_close(db); slog("logon denied %s@%s", s->user, sv->srv->service); return seterr(errhp, 1017, "invalid username/password; logon denied"); }
    strcpy(s->owners, ",SYS,SYSTEM,PUBLIC,");
    if (!sqlite3_prepare_v2(db, "SELECT upper(USERNAME) FROM STUB_USERS", -1, &q, 0)) {
        while (sqlite3_step(q) == SQLITE_ROW && strlen(s->owners) + 70 < sizeof s->owners) { strcat(s->owners, (const char *)sqlite3_column_text(q, 0)); strcat(s->owners, ","); }
        sqlite3_finalize(q);
    }
    s->db = db; s->in_txn = s->dirty = 0; sv->ses = s;
    return OK;
}
API sword OCISessionEnd(void *svchp, void *errhp, void *usrhp, unsigned mode) {
    (void)errhp; (void)mode; Ses *s = usrhp ? usrhp : (svchp ? ((Svc *)svchp)->ses : NULL);
    if (s && s->db) { txn_end(s, 1); sqlite3_close(s->db); s->db = NULL; }  /* OCI commits on session end */
    return OK;
}
API sword OCIServerVersion(void *hndlp, void *errhp, char *bufp, unsigned bufsz, unsigned type) {
    (void)hndlp; (void)errhp; (void)type;
    if (bufp && bufsz) snprintf(bufp, bufsz, "Oracle Database 11g Release 11.2.0.4.0 - stand-in over SQLite %s", sqlite3_libversion());
    return OK;
}
API sword OCINlsGetInfo(void *hndl, void *errhp, char *bufp, unsigned buflen, unsigned short item) {
    (void)hndl; (void)errhp;
    const char *v = item == 45 || item == 87 ? "." : item == 46 || item == 88 ? "," : item == 49 ? "DD-MON-RR" :
                    item == 52 ? "AMERICAN" : item == 54 ? "AMERICA" : item == 55 ? "AL32UTF8" : "";
    if (bufp && buflen) snprintf(bufp, buflen, "%s", v);
    return OK;
}
/* Mono hands UTF-16 (LPWStr) strings; the client character set here is UTF-8. */
API sword OCIUnicodeToCharSet(void *h, unsigned char *dst, size_t dstlen, const uint16_t *src, size_t srclen, size_t *rsize) {
    (void)h; size_t o = 0;
    for (size_t i = 0; i < srclen; i++) {
        uint32_t c = src[i]; unsigned char b[4]; int n;
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < srclen && src[i + 1] >= 0xDC00 && src[i + 1] < 0xE000) c = 0x10000 + ((c - 0xD800) << 10) + (src[++i] - 0xDC00);
        if (c < 0x80) { b[0] = c; n = 1; }
        else if (c < 0x800) { b[0] = 0xC0 | c >> 6; b[1] = 0x80 | (c & 63); n = 2; }
        else if (c < 0x10000) { b[0] = 0xE0 | c >> 12; b[1] = 0x80 | ((c >> 6) & 63); b[2] = 0x80 | (c & 63); n = 3; }
        else { b[0] = 0xF0 | c >> 18; b[1] = 0x80 | ((c >> 12) & 63); b[2] = 0x80 | ((c >> 6) & 63); b[3] = 0x80 | (c & 63); n = 4; }
        for (int k = 0; k < n; k++, o++) if (dst && o < dstlen) dst[o] = b[k];
    }
    if (rsize) *rsize = o;
    return OK;
}
API sword OCICharSetToUnicode(void *h, uint16_t *dst, size_t dstlen, const unsigned char *src, size_t srclen, size_t *rsize) {
    (void)h; size_t o = 0, i = 0;
    while (i < srclen && src[i]) {
        uint32_t c = src[i]; int n = c < 0x80 ? 1 : (c & 0xE0) == 0xC0 ? 2 : (c & 0xF0) == 0xE0 ? 3 : (c & 0xF8) == 0xF0 ? 4 : 0;
        int ok = n && i + n <= srclen;
        for (int k = 1; ok && k < n; k++) if ((src[i + k] & 0xC0) != 0x80) ok = 0;
        if (!ok) { n = 1; } /* not UTF-8: take the byte as Latin-1 */
        else if (n > 1) { c &= 0xFF >> (n + 1); for (int k = 1; k < n; k++) c = (c << 6) | (src[i + k] & 63); }
        i += n;
        if (c >= 0x10000) { c -= 0x10000; if (dst && o < dstlen) dst[o] = 0xD800 + (c >> 10); o++; c = 0xDC00 + (c & 0x3FF); }
        if (dst && o < dstlen) dst[o] = c;
        o++;
    }
    if (dst) dst[o < dstlen ? o : dstlen] = 0;
    if (rsize) *rsize = o;
    return OK;
}

/* ---------- OCI: statements ---------- */
API sword OCIStmtPrepare(void *stmtp, void *errhp, const char *stmt, unsigned len, unsigned lang, unsigned mode) {
    (void)lang; (void)mode; Stmt *st = stmtp;
    if (!st || st->h.type != HT_STMT) return BADH;
    free_results(st); free(st->sql);
    for (int i = 0; i < st->nbinds; i++) free(st->binds[i].text);
    st->nbinds = 0; st->rowcount = 0; st->h.code = 0; if (errhp) ((Hdr *)errhp)->code = 0;
    st->sql = malloc(len + 1); memcpy(st->sql, stmt, len); st->sql[len] = 0;
    st->stype = stmt_type(st->sql, len);
    return OK;
}
static sword do_bind(Stmt *st, void **bindpp, void *errhp, const char *name, int nlen, unsigned pos, const void *valuep, int value_sz, unsigned dty, const short *indp) {
    if (!st || st->h.type != HT_STMT) return BADH;
    char nm[64] = ""; if (name) snprintf(nm, sizeof nm, "%.*s", nlen > 0 && nlen < 63 ? nlen : 63, name);
    int k; for (k = 0; k < st->nbinds; k++) if ((name && !strcasecmp(st->binds[k].name, nm)) || (!name && st->binds[k].pos == (int)pos)) break;
    if (k == st->nbinds) { st->binds = realloc(st->binds, (k + 1) * sizeof(Bind)); st->nbinds++; }
    else free(st->binds[k].text);
    Bind *b = &st->binds[k]; memset(b, 0, sizeof *b); strcpy(b->name, nm); b->pos = name ? 0 : (int)pos;
    if (indp && *indp == -1) { *bindpp = st; return OK; }
    if (!valuep || value_sz <= 0) { *bindpp = st; return OK; }
    const unsigned char *v = valuep; char tmp[64];
    switch (dty) {
    case 1: case 5: case 96: case 97: case 9: { int n = value_sz; const unsigned char *p = v;
        if (dty == 9) { n = *(const unsigned short *)v; p = v + 2; }
        if (dty == 5 || dty == 97) n = strnlen((const char *)p, n);
        if (n > 0) { b->text = malloc(n + 1); memcpy(b->text, p, n); b->text[n] = 0; } break; }
    case 94: { int n = *(const int *)v; b->text = malloc(n + 1); memcpy(b->text, v + 4, n); b->text[n] = 0; break; }
    case 12: { DT d = {(v[0] - 100) * 100 + (v[1] - 100), v[2], v[3], v[4] - 1, v[5] - 1, v[6] - 1};
        dt_fmt(&d, tmp); b->text = strdup(tmp); break; }
    case 3: case 68: sprintf(tmp, "%lld", value_sz == 8 ? *(const long long *)v : value_sz == 2 ? (long long)*(const short *)v : (long long)*(const int *)v); b->text = strdup(tmp); break;
    case 4: numtext(value_sz == 4 ? *(const float *)v : *(const double *)v, tmp, sizeof tmp); b->text = strdup(tmp); break;
    default: return seterr(errhp, 3001, "unimplemented feature (bind type %u)", dty);
    }
    *bindpp = st; return OK;
}
API sword OCIBindByName(void *stmtp, void **bindpp, void *errhp, const char *ph, int phl, void *valuep, int value_sz,
                        unsigned short dty, short *indp, void *alenp, void *rcodep, unsigned maxarr, void *curelp, unsigned mode) {
    (void)alenp; (void)rcodep; (void)maxarr; (void)curelp; (void)mode;
    return do_bind(stmtp, bindpp, errhp, ph ? ph : "", phl, 0, valuep, value_sz, dty, indp);
}
API sword OCIBindByPos(void *stmtp, void **bindpp, void *errhp, unsigned pos, void *valuep, int value_sz,
                       unsigned short dty, short *indp, void *alenp, void *rcodep, unsigned maxarr, void *curelp, unsigned mode) {
    (void)alenp; (void)rcodep; (void)maxarr; (void)curelp; (void)mode;
    return do_bind(stmtp, bindpp, errhp, NULL, 0, pos, valuep, value_sz, dty, indp);
}
API sword OCIStmtExecute(void *svchp, void *stmtp, void *errhp, unsigned iters, unsigned rowoff, void *snin, void *snout, unsigned mode) {
    (void)iters; (void)rowoff; (void)snin; (void)snout; Svc *sv = svchp; Stmt *st = stmtp; Ses *s = sv ? sv->ses : NULL;
    if (!st || st->h.type != HT_STMT || !st->sql) return BADH;
    if (!s || !s->db) return seterr(errhp, 3114, "not connected to ORACLE");
    if (errhp) ((Hdr *)errhp)->code = 0;
    free_results(st); st->rowcount = 0;
    slog("[%s] %s", sv->srv ? sv->srv->service : "?", st->sql);
    sword r = OK; int changes = 0;
    if (st->stype == ST_BEGIN || st->stype == ST_DECLARE) r = run_plsql(st, s, errhp);
    else {
        Tok *t; int n = tokenize(st->sql, strlen(st->sql), &t), last = -1, first = nx(t, n, -1);
        for (int i = 0; i < n; i++) if (t[i].k != 'w') last = i;
        int is_commit = first < n && is(&t[first], "COMMIT"), is_rb = first < n && is(&t[first], "ROLLBACK");
        int semi = last >= 0 && isp(&t[last], ";");
        free(t);
        if (semi) { r = seterr(errhp, 911, "invalid character"); goto done; }
        if (!st->stype && (is_commit || is_rb)) { txn_end(s, is_commit); goto done; }
        int dml = st->stype >= ST_UPDATE && st->stype <= ST_INSERT;
        if (st->stype >= ST_CREATE && st->stype <= ST_ALTER) txn_end(s, 1);  /* DDL commits */
        char *sql = rewrite(s->owners, st->sql, strlen(st->sql));
        slog("  -> %s", sql);
        if (dml && (txn_begin(s, errhp) || exec(s->db, "SAVEPOINT stmt"))) { free(sql); r = ERR; goto done; }
        r = run_sql(st, s, sql, errhp, &changes);
        free(sql);
        if (dml) {
            if (r != OK) { exec(s->db, "ROLLBACK TO stmt"); exec(s->db, "RELEASE stmt"); if (!s->dirty) txn_end(s, 0); }
            else { exec(s->db, "RELEASE stmt"); s->dirty = 1; }
        }
        st->rowcount = changes;
    }
done:
    if (r == OK && (mode & 0x20) && s->in_txn) txn_end(s, 1);
    if (r != OK && errhp) slog("  !! %s", ((Hdr *)errhp)->msg);
    return r;
}
API sword OCIParamGet(void *hndlp, unsigned htype, void *errhp, void **parmdpp, unsigned pos) {
    (void)htype; Stmt *st = hndlp;
    if (!st || st->h.type != HT_STMT) return BADH;
    if (pos < 1 || (int)pos > st->ncols) return seterr(errhp, 24334, "no descriptor for this position");
    *parmdpp = &st->cols[pos - 1]; return OK;
}
API sword OCIDefineByPos(void *stmtp, void **defnpp, void *errhp, unsigned pos, void *valuep, int value_sz, unsigned short dty,
                         short *indp, unsigned short *rlenp, void *rcodep, unsigned mode) {
    (void)rcodep; (void)mode; Stmt *st = stmtp;
    if (!st || st->h.type != HT_STMT) return BADH;
    if (pos < 1 || (int)pos > st->ncols) return seterr(errhp, 24334, "no descriptor for this position");
    Col *c = &st->cols[pos - 1]; c->buf = valuep; c->bufsz = value_sz; c->dty = dty; c->ind = indp; c->rlen = rlenp;
    if (defnpp) *defnpp = c;
    return OK;
}
static sword put_value(Col *c, Val *v, void *errhp) {
    char tmp[64]; const char *txt = NULL; int n = 0; DT d;
    if (c->ind) *c->ind = 0;
    if (v->t == SQLITE_NULL) { if (c->ind) *c->ind = -1; if (c->rlen) *c->rlen = 0; return OK; }
    if (c->dtype == T_DATE || c->dty == 12) {
        int ok = v->t == SQLITE_TEXT && dt_parse(v->s, &d, 0);
        if (!ok) return seterr(errhp, 1861, "literal does not match format string");
        if (c->dty == 12) {
            unsigned char *b = c->buf; if (!b || c->bufsz < 7) return seterr(errhp, 1406, "fetched column value was truncated");
            b[0] = d.Y / 100 + 100; b[1] = d.Y % 100 + 100; b[2] = d.M; b[3] = d.D; b[4] = d.h + 1; b[5] = d.m + 1; b[6] = d.s + 1;
            if (c->rlen) *c->rlen = 7;
            return OK;
        }
        Buf b = {0}; to_char_fmt(&d, "DD-MON-RR", &b); snprintf(tmp, sizeof tmp, "%s", b.p); free(b.p); txt = tmp;
    } else if (v->t == SQLITE_INTEGER) { sprintf(tmp, "%lld", (long long)v->i); txt = tmp; }
    else if (v->t == SQLITE_FLOAT) { numtext(v->d, tmp, sizeof tmp); txt = tmp; }
    else {
        double dv; txt = v->s; n = v->n;
        if (c->dtype == T_NUMBER) { if (!is_number(v->s, &dv)) return seterr(errhp, 1722, "invalid number"); numtext(dv, tmp, sizeof tmp); txt = tmp; n = 0; }
    }
    if (!n) n = strlen(txt);
    if (c->dty == 3 || c->dty == 68) { long long x = strtoll(txt, NULL, 10);
        if (c->bufsz == 8) *(long long *)c->buf = x; else if (c->bufsz == 2) *(short *)c->buf = x; else *(int *)c->buf = x;
        if (c->rlen) *c->rlen = c->bufsz;
        return OK; }
    if (c->dty == 4) { double x = strtod(txt, NULL); if (c->bufsz == 4) *(float *)c->buf = x; else *(double *)c->buf = x; if (c->rlen) *c->rlen = c->bufsz; return OK; }
    int z = c->dty == 5 || c->dty == 97, off = c->dty == 94 ? 4 : 0, room = c->bufsz - z - off, trunc = n > room;
    if (room < 0) room = 0;
    int w = trunc ? room : n;
    if (c->buf) { memcpy((char *)c->buf + off, txt, w); if (z) ((char *)c->buf)[off + w] = 0; if (off) *(int *)c->buf = w; }
    if (c->rlen) *c->rlen = w + off;
    if (trunc) { if (c->ind) *c->ind = n > 32767 ? -2 : n; seterr(errhp, 1406, "fetched column value was truncated"); return OK_INFO; }
    return OK;
}
API sword OCIStmtFetch(void *stmtp, void *errhp, unsigned nrows, unsigned short orient, unsigned mode) {
    (void)nrows; (void)orient; (void)mode; Stmt *st = stmtp; sword r = OK;
    if (!st || st->h.type != HT_STMT) return BADH;
    if (st->cur >= st->nrows) return NO_DATA;
    Val *row = &st->rows[(size_t)st->cur * st->ncols];
    for (int i = 0; i < st->ncols; i++) {
        if (!st->cols[i].buf && !st->cols[i].ind) continue;
        sword x = put_value(&st->cols[i], &row[i], errhp);
        if (x == ERR) return ERR;
        if (x == OK_INFO) r = OK_INFO;
    }
    st->cur++; st->rowcount = st->cur;
    return r;
}
API sword OCIStmtFetch2(void *stmtp, void *errhp, unsigned nrows, unsigned short orient, int off, unsigned mode) {
    (void)off; return OCIStmtFetch(stmtp, errhp, nrows, orient, mode);
}
static Ses *svc_ses(void *svchp) { return svchp && ((Svc *)svchp)->ses && ((Svc *)svchp)->ses->db ? ((Svc *)svchp)->ses : NULL; }
API sword OCITransStart(void *svchp, void *errhp, unsigned timeout, unsigned flags) { (void)svchp; (void)errhp; (void)timeout; (void)flags; return OK; }
API sword OCITransCommit(void *svchp, void *errhp, unsigned flags) { (void)errhp; (void)flags; Ses *s = svc_ses(svchp); if (s) txn_end(s, 1); return OK; }
API sword OCITransRollback(void *svchp, void *errhp, unsigned flags) { (void)errhp; (void)flags; Ses *s = svc_ses(svchp); if (s) txn_end(s, 0); return OK; }
API sword OCICacheFree(void *envhp, void *errhp, void *stmthp) { (void)envhp; (void)errhp; (void)stmthp; return OK; }

/* ---------- entry points Mono declares that these jobs never reach ---------- */
#define UNSUP(name) API sword name(void *a, void *errhp) { (void)a; return seterr(errhp, 3001, "unimplemented feature (" #name ")"); }
UNSUP(OCILobClose) UNSUP(OCILobCopy) UNSUP(OCILobErase) UNSUP(OCILobGetChunkSize) UNSUP(OCILobGetLength)
UNSUP(OCILobOpen) UNSUP(OCILobRead) UNSUP(OCILobTrim) UNSUP(OCILobWrite) UNSUP(OCILobCharSetForm)
UNSUP(OCIDateTimeFromText) UNSUP(OCIDateTimeConstruct) UNSUP(OCIDateTimeGetDate) UNSUP(OCIDateTimeGetTime)
UNSUP(OCIIntervalGetDaySecond) UNSUP(OCIIntervalGetYearMonth) UNSUP(OCIDateTimeCheck)
API sword OCIRowidToChar(void *d, void *buf, void *len, void *errhp) { (void)d; (void)buf; (void)len; return seterr(errhp, 3001, "unimplemented feature (ROWID)"); }
