/* STAND-IN, not Windows: the kernel32 profile (INI file) functions that miroTor calls through
 * P/Invoke, as a small Linux library (libkernel32.so) that Mono finds under the DLL's name.
 * It really reads and writes INI files, with Win32's rules: sections and keys match without
 * regard to case, values are trimmed, a missing file, section or key gives the default, and
 * backslashes in paths count as slashes. */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static char *unix_path(const char *path)
{
    char *copy = strdup(path ? path : "");
    for (char *p = copy; *p; p++)
        if (*p == '\\')
            *p = '/';
    return copy;
}

static char *trim(char *text)
{
    while (isspace((unsigned char)*text))
        text++;
    char *end = text + strlen(text);
    while (end > text && isspace((unsigned char)end[-1]))
        *--end = '\0';
    return text;
}

/* Copies the value of key in section into out (size bytes); returns 1 when found. */
static int find_value(const char *file, const char *section, const char *key, char *out, size_t size)
{
    char *path = unix_path(file);
    FILE *f = fopen(path, "r");
    free(path);
    if (!f)
        return 0;
    char line[4096];
    int in_section = 0, found = 0;
    while (!found && fgets(line, sizeof line, f)) {
        char *text = trim(line);
        if (*text == '[') {
            char *close = strchr(text, ']');
            if (close)
                *close = '\0';
            in_section = strcasecmp(trim(text + 1), section) == 0;
        } else if (in_section && *text != ';') {
            char *eq = strchr(text, '=');
            if (eq) {
                *eq = '\0';
                if (strcasecmp(trim(text), key) == 0) {
                    snprintf(out, size, "%s", trim(eq + 1));
                    found = 1;
                }
            }
        }
    }
    fclose(f);
    return found;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *buffer, int size, const char *file)
{
    if (size <= 0)
        return 0;
    char value[4096];
    if (!section || !key || !find_value(file, section, key, value, sizeof value))
        snprintf(value, sizeof value, "%s", def ? def : "");
    snprintf(buffer, (size_t)size, "%s", value);
    return (int)strlen(buffer);
}

unsigned int GetPrivateProfileInt(const char *section, const char *key, int def, const char *file)
{
    char value[4096];
    if (!section || !key || !find_value(file, section, key, value, sizeof value))
        return (unsigned int)def;
    return (unsigned int)strtol(value, NULL, 10);
}

/* Sets key in section to value, adding the section or key where missing; a null value removes
 * the key and a null key the whole section. Returns nonzero on success. */
long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
    if (!section)
        return 0;
    char *path = unix_path(file);
    char *lines[4096];
    int count = 0, start = -1, end = -1, found = -1;
    char line[4096];
    FILE *in = fopen(path, "r");
    while (in && count < 4096 && fgets(line, sizeof line, in)) {
        line[strcspn(line, "\r\n")] = '\0';
        lines[count] = strdup(line);
        char copy[4096];
        snprintf(copy, sizeof copy, "%s", line);
        char *text = trim(copy);
        if (*text == '[') {
            if (start >= 0 && end < 0)
                end = count;
            char *close = strchr(text, ']');
            if (close)
                *close = '\0';
            if (start < 0 && strcasecmp(trim(text + 1), section) == 0)
                start = count;
        } else if (start >= 0 && end < 0 && key && found < 0) {
            char *eq = strchr(text, '=');
            if (eq) {
                *eq = '\0';
                if (strcasecmp(trim(text), key) == 0)
                    found = count;
            }
        }
        count++;
    }
    if (in)
        fclose(in);
    if (end < 0)
        end = count;
    FILE *f = fopen(path, "w");
    free(path);
    if (!f)
        return 0;
    for (int i = 0; i < count; i++) {
        if (i == end && key && value && found < 0)
            fprintf(f, "%s=%s\n", key, value);
        if (!key && i >= start && i < end && start >= 0)
            continue;
        if (i == found) {
            if (value)
                fprintf(f, "%s=%s\n", key, value);
        } else
            fprintf(f, "%s\n", lines[i]);
        free(lines[i]);
    }
    if (key && value && found < 0 && end == count)
        fprintf(f, "%s%s%s%s=%s\n", start < 0 ? "[" : "", start < 0 ? section : "", start < 0 ? "]\n" : "", key, value);
    fclose(f);
    return 1;
}
