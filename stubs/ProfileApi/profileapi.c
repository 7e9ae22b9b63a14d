/* Stand-in for the profile (INI file) call of kernel32.dll that the program makes through P/Invoke,
   for Mono on Linux: GetPrivateProfileStringW reads one key of one section. A project maps
   kernel32.dll to this library with a dllmap in its <assembly>.dll.config. As on Windows, section
   and key match without regard to case, the value is trimmed and loses one pair of enclosing quotes,
   lines starting with ';' are comments, and a missing file, section or key gives the default. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <ctype.h>

typedef uint16_t wchar16;

/* UTF-16 text of the caller to a byte string (the INI files are ASCII or Latin-1). */
static char *narrow(const wchar16 *s)
{
    size_t n = 0, i;
    char *r;
    while (s && s[n]) n++;
    r = malloc(n + 1);
    for (i = 0; i < n; i++) r[i] = (char)(s[i] < 256 ? s[i] : '?');
    r[n] = 0;
    return r;
}

static char *trim(char *s)
{
    char *e;
    while (isspace((unsigned char)*s)) s++;
    e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1])) *--e = 0;
    return s;
}

static uint32_t put(const char *value, wchar16 *buffer, uint32_t size)
{
    uint32_t n = 0;
    if (size == 0) return 0;
    while (value[n] && n < size - 1) { buffer[n] = (unsigned char)value[n]; n++; }
    buffer[n] = 0;
    return n;
}

uint32_t GetPrivateProfileStringW(const wchar16 *appName, const wchar16 *keyName, const wchar16 *defaultValue,
                                  wchar16 *buffer, uint32_t size, const wchar16 *fileName)
{
    char *section = narrow(appName), *key = narrow(keyName), *def = narrow(defaultValue), *file = narrow(fileName);
    char line[4096], *p, *found = NULL;
    int inSection = 0;
    uint32_t n;
    FILE *f;
    for (p = file; *p; p++) if (*p == '\\') *p = '/';
    f = fopen(file, "r");
    while (f && !found && fgets(line, sizeof line, f)) {
        p = trim(line);
        if (*p == ';' || *p == 0) continue;
        if (*p == '[') {
            char *end = strchr(p, ']');
            if (end) *end = 0;
            inSection = strcasecmp(trim(p + 1), section) == 0;
        } else if (inSection && (found = strchr(p, '=')) != NULL) {
            *found = 0;
            if (strcasecmp(trim(p), key) != 0) { found = NULL; continue; }
            found = trim(found + 1);
            n = strlen(found);
            if (n >= 2 && (found[0] == '"' || found[0] == '\'') && found[n - 1] == found[0]) {
                found[n - 1] = 0;
                found++;
            }
        }
    }
    n = put(found ? found : def, buffer, size);
    if (f) fclose(f);
    free(section); free(key); free(def); free(file);
    return n;
}
