/*
 * Stand-in for the two kernel32 functions that Profile (src/WorkCard/profile.cs) imports, for
 * Mono on Linux, where there is no kernel32. Windows INI files: "[section]" lines and
 * "key=value" lines; a "\" in a path separates folders, as on Windows.
 * The build compiles it into libkernel32.so beside WorkCard.exe, where Mono finds it.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define PATH_LEN 4096

enum { LINE_OTHER, LINE_SECTION, LINE_KEY };

typedef struct
{
    char *start;
    char *next;
    int type;
    char *name;
    size_t nameLen;
    char *value;
    size_t valueLen;
} Line;

static char *to_unix_path(const char *filePath, char *path)
{
    size_t i;

    for (i = 0; filePath[i] != '\0' && i < PATH_LEN - 1; i++)
    {
        path[i] = (filePath[i] == '\\') ? '/' : filePath[i];
    }
    path[i] = '\0';
    return path;
}

/* The whole file, or "" when there is none; free() it. */
static char *read_text(const char *path)
{
    FILE *fp = fopen(path, "rb");
    long len = 0;
    char *text;

    if (fp != NULL && fseek(fp, 0, SEEK_END) == 0)
    {
        len = ftell(fp);
        rewind(fp);
    }
    text = malloc(len + 1);
    len = (fp != NULL) ? (long)fread(text, 1, len, fp) : 0;
    text[len] = '\0';
    if (fp != NULL)
    {
        fclose(fp);
    }
    return text;
}

static char *trim(char *start, char *end, size_t *len)
{
    while (start < end && isspace((unsigned char)*start))
    {
        start++;
    }
    while (end > start && isspace((unsigned char)end[-1]))
    {
        end--;
    }
    *len = end - start;
    return start;
}

static void parse_line(char *start, Line *line)
{
    char *end = strchr(start, '\n');
    char *mark;

    line->start = start;
    line->next = (end != NULL) ? end + 1 : start + strlen(start);
    line->name = trim(start, (end != NULL) ? end : line->next, &line->nameLen);
    line->type = LINE_OTHER;
    if (line->nameLen > 0 && line->name[0] == '[' && (mark = memchr(line->name, ']', line->nameLen)) != NULL)
    {
        line->type = LINE_SECTION;
        line->name = trim(line->name + 1, mark, &line->nameLen);
    }
    else if ((mark = memchr(line->name, '=', line->nameLen)) != NULL)
    {
        line->type = LINE_KEY;
        line->value = trim(mark + 1, line->name + line->nameLen, &line->valueLen);
        line->name = trim(line->name, mark, &line->nameLen);
    }
}

static int same_name(const Line *line, const char *name)
{
    return line->nameLen == strlen(name) && strncasecmp(line->name, name, line->nameLen) == 0;
}

/* 1 with the key's line in *found; else 0, with the end of the section's last line in
   *sectionEnd, or NULL when there is no such section. */
static int find_key(char *text, const char *section, const char *key, Line *found, char **sectionEnd)
{
    Line line;
    int inSection = 0;

    *sectionEnd = NULL;
    for (line.next = text; *line.next != '\0'; )
    {
        parse_line(line.next, &line);
        if (line.type == LINE_SECTION)
        {
            if (inSection)
            {
                break;
            }
            inSection = same_name(&line, section);
        }
        else if (inSection && line.type == LINE_KEY && same_name(&line, key))
        {
            *found = line;
            return 1;
        }
        if (inSection && line.nameLen > 0)
        {
            *sectionEnd = line.next;
        }
    }
    return 0;
}

int GetPrivateProfileString(const char *section, const char *key, const char *defVal,
                            char *retVal, int size, const char *filePath)
{
    char path[PATH_LEN];
    char *text = read_text(to_unix_path(filePath, path));
    char *sectionEnd;
    Line line;
    const char *value = (defVal != NULL) ? defVal : "";
    size_t len = strlen(value);

    if (find_key(text, section, key, &line, &sectionEnd))
    {
        value = line.value;
        len = line.valueLen;
    }
    if (len > (size_t)size - 1)
    {
        len = size - 1;
    }
    memcpy(retVal, value, len);
    retVal[len] = '\0';
    free(text);
    return (int)len;
}

long WritePrivateProfileString(const char *section, const char *key, const char *val,
                               const char *filePath)
{
    char path[PATH_LEN];
    char *text = read_text(to_unix_path(filePath, path));
    char *start;
    char *end = NULL;
    Line line;
    FILE *fp;

    if (find_key(text, section, key, &line, &start))
    {
        start = line.start;
        end = line.next;
    }
    else if (start != NULL)
    {
        end = start;
    }
    else
    {
        start = text + strlen(text);
    }

    fp = fopen(path, "wb");
    if (fp == NULL)
    {
        free(text);
        return 0;
    }
    fwrite(text, 1, start - text, fp);
    if (start > text && start[-1] != '\n')
    {
        fputs("\r\n", fp);
    }
    if (end == NULL)
    {
        fprintf(fp, "[%s]\r\n", section);
        end = start;
    }
    fprintf(fp, "%s=%s\r\n%s", key, val, end);
    free(text);
    return fclose(fp) == 0;
}
