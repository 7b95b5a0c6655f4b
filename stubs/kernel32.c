/* Stand-in for the Windows profile API of kernel32 (GetPrivateProfileString and
 * WritePrivateProfileString), for running IniFiles under Mono on Linux. Mono loads it as
 * libkernel32.so from the folder of IniFiles.dll. It reads and rewrites the INI file on every
 * call, so nothing is cached. Strings pass as the bytes Mono hands over (UTF-8). */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

enum { OTHER, HEADER, KEY };

typedef struct {
	const char *p, *next;   /* the line as it stands, with its line end */
	int kind;
	const char *name, *val; /* val is NULL for a key line without '=' */
	size_t name_len, val_len;
} line_t;

/* The whole file with a zero at its end; a missing file reads as an empty one. */
static char *load(const char *path, long *len)
{
	FILE *f = fopen(path, "rb");
	long n = 0;
	char *buf;
	if (f && fseek(f, 0, SEEK_END) == 0 && (n = ftell(f)) < 0) n = 0;
	buf = malloc(n + 1);
	if (f) {
		rewind(f);
		n = (long)fread(buf, 1, n, f);
		fclose(f);
	}
	buf[n] = 0;
	*len = n;
	return buf;
}

static void trim(const char **s, const char **e)
{
	while (*s < *e && isspace((unsigned char)**s)) (*s)++;
	while (*e > *s && isspace((unsigned char)(*e)[-1])) (*e)--;
}

/* Reads the line that starts at p into l. */
static void parse(const char *p, line_t *l)
{
	const char *e = strchr(p, '\n'), *s = p, *eq;
	l->p = p;
	l->next = e ? e + 1 : p + strlen(p);
	e = e ? e : l->next;
	trim(&s, &e);
	l->val = NULL;
	if (s == e || *s == ';') {
		l->kind = OTHER;
		return;
	}
	if (*s == '[') {
		l->kind = HEADER;
		s++;
		eq = memchr(s, ']', e - s);
		e = eq ? eq : e;
	} else {
		l->kind = KEY;
		eq = memchr(s, '=', e - s);
		if (eq) {
			l->val = eq + 1;
			const char *ve = e;
			trim(&l->val, &ve);
			l->val_len = ve - l->val;
			e = eq;
		}
	}
	trim(&s, &e);
	l->name = s;
	l->name_len = e - s;
}

static int same(const line_t *l, const char *name)
{
	return strlen(name) == l->name_len && strncasecmp(l->name, name, l->name_len) == 0;
}

/* Section null: every section name; key null: the section's key names; each followed by a zero,
 * one more zero at the end. Else the key's value, or def. Returns the bytes before the last zero. */
int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *ret, int size, const char *path)
{
	long len;
	char *buf = load(path, &len), *names = malloc(len + 2);
	const char *p, *src = def ? def : "";
	int in = 0, list = !section || !key, n = 0, found = 0, cut;
	line_t l;
	for (p = buf; *p; p = l.next) {
		parse(p, &l);
		if (l.kind == HEADER) in = section && same(&l, section);
		if ((!section && l.kind == HEADER) || (in && !key && l.kind == KEY)) {
			memcpy(names + n, l.name, l.name_len);
			n += l.name_len;
			names[n++] = 0;
		} else if (in && key && l.kind == KEY && l.val && same(&l, key)) {
			src = l.val;
			n = l.val_len;
			found = 1;
			break;
		}
	}
	if (list) src = names;
	else if (!found) n = strlen(src);
	cut = n > size - 1;
	if (cut) n = size - 1 - list;
	memcpy(ret, src, n);
	ret[n] = 0;
	if (cut && list) ret[n + 1] = 0;
	free(names);
	free(buf);
	return n;
}

/* Sets section/key to val; val null removes the key, key null the whole section. */
int WritePrivateProfileString(const char *section, const char *key, const char *val,
                              const char *path)
{
	long len;
	char *buf;
	const char *p, *hit = NULL, *hit_end = NULL, *tail = NULL, *at;
	int in = 0, match, set = key && val;
	line_t l;
	FILE *f;
	if (!section) return 0; /* a flush: nothing is cached */
	buf = load(path, &len);
	f = fopen(path, "wb");
	if (!f) {
		free(buf);
		return 0;
	}
	for (p = buf; *p; p = l.next) {
		parse(p, &l);
		if (l.kind == HEADER) in = same(&l, section);
		match = in && key && l.kind == KEY && same(&l, key);
		if (in && l.kind != OTHER) tail = l.next; /* after the section's last line that is not blank */
		if (match && !hit) {
			hit = l.p;
			hit_end = l.next;
		}
		if (!set && !(in && (!key || match))) fwrite(l.p, 1, l.next - l.p, f);
	}
	if (set) {
		at = hit ? hit : tail ? tail : buf + len;
		fwrite(buf, 1, at - buf, f);
		if (at > buf && at[-1] != '\n') fputc('\n', f);
		if (!tail) fprintf(f, "[%s]\n", section);
		fprintf(f, "%s=%s\n", key, val);
		fputs(hit ? hit_end : at, f);
	}
	fclose(f);
	free(buf);
	return 1;
}
