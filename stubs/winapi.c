/*
 * Stand-in for the Windows API members that DorreVik.WinForms.SSXBC4 calls from kernel32.dll and
 * GDI32.dll, which do not exist on Linux. Mono is pointed here by DorreVik.WinForms.SSXBC4.dll.config.
 * Only the called members are here: LoadLibrary, FreeLibrary, GetSystemDirectory,
 * GetWindowsDirectory, GetModuleFileName, GetPrivateProfileString and DeleteObject.
 */
#include <dlfcn.h>
#include <limits.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

#define MAX_LOADED 64

/* The handles this library gave out, each with the number of loads not yet freed. */
static struct { void *handle; int loads; } loaded[MAX_LOADED];

/* Windows paths use "\\"; Linux reads them as "/". */
static void to_slashes(char *path)
{
	for (; *path; ++path)
		if (*path == '\\')
			*path = '/';
}

/* Copies text into buffer as Windows does: the length written, or the size needed when it does not fit. */
static unsigned int copy_out(const char *text, char *buffer, unsigned int size)
{
	size_t len = strlen(text);
	if (len >= size)
		return (unsigned int)len + 1;
	memcpy(buffer, text, len + 1);
	return (unsigned int)len;
}

void *LoadLibrary(const char *name)
{
	char path[PATH_MAX];
	void *handle;
	int i, free_slot = -1;

	snprintf(path, sizeof path, "%s", name);
	to_slashes(path);
	handle = dlopen(path, RTLD_NOW);
	if (handle == NULL)
		return NULL;
	for (i = 0; i < MAX_LOADED; ++i) {
		if (loaded[i].handle == handle) {
			loaded[i].loads++;
			return handle;
		}
		if (loaded[i].loads == 0 && free_slot < 0)
			free_slot = i;
	}
	if (free_slot < 0) {
		dlclose(handle);
		return NULL;
	}
	loaded[free_slot].handle = handle;
	loaded[free_slot].loads = 1;
	return handle;
}

int FreeLibrary(void *handle)
{
	int i;
	for (i = 0; i < MAX_LOADED; ++i) {
		if (loaded[i].handle == handle && loaded[i].loads > 0) {
			dlclose(handle);
			if (--loaded[i].loads == 0)
				loaded[i].handle = NULL;
			return 1;
		}
	}
	return 0;
}

unsigned int GetSystemDirectory(char *buffer, unsigned int size)
{
	return copy_out("/usr/lib", buffer, size);
}

unsigned int GetWindowsDirectory(char *buffer, unsigned int size)
{
	return copy_out("/usr/share", buffer, size);
}

/* The running program: under Mono the .exe it was started with, else the process image. */
unsigned int GetModuleFileName(void *module, char *buffer, unsigned int size)
{
	char cmdline[4096], path[PATH_MAX], resolved[PATH_MAX];
	size_t n = 0;
	char *arg;
	FILE *f;

	path[0] = '\0';
	if (module == NULL && (f = fopen("/proc/self/cmdline", "rb")) != NULL) {
		n = fread(cmdline, 1, sizeof cmdline - 1, f);
		fclose(f);
	}
	cmdline[n] = '\0';
	for (arg = cmdline; arg < cmdline + n; arg += strlen(arg) + 1) {
		size_t len = strlen(arg);
		if (len > 4 && strcasecmp(arg + len - 4, ".exe") == 0 && realpath(arg, resolved) != NULL) {
			snprintf(path, sizeof path, "%s", resolved);
			break;
		}
	}
	if (path[0] == '\0') {
		ssize_t len = readlink("/proc/self/exe", path, sizeof path - 1);
		if (len <= 0)
			return 0;
		path[len] = '\0';
	}
	if (size == 0)
		return 0;
	snprintf(buffer, size, "%s", path);
	return (unsigned int)strlen(buffer);
}

static char *trim(char *s)
{
	char *end;
	while (*s == ' ' || *s == '\t')
		++s;
	end = s + strlen(s);
	while (end > s && (end[-1] == ' ' || end[-1] == '\t' || end[-1] == '\r' || end[-1] == '\n'))
		*--end = '\0';
	return s;
}

/* Reads key in [section] of an ini file; section and key match without regard to case. */
unsigned int GetPrivateProfileString(const char *section, const char *key, const char *def,
	char *buffer, unsigned int size, const char *file)
{
	char path[PATH_MAX], line[1024];
	const char *value = def ? def : "";
	int in_section = 0;
	FILE *f;

	if (size == 0)
		return 0;
	snprintf(path, sizeof path, "%s", file);
	to_slashes(path);
	f = fopen(path, "r");
	while (f != NULL && fgets(line, sizeof line, f) != NULL) {
		char *s = trim(line), *eq;
		if (*s == '[') {
			char *close = strchr(s, ']');
			if (close != NULL)
				*close = '\0';
			in_section = strcasecmp(trim(s + 1), section) == 0;
		} else if (in_section && (eq = strchr(s, '=')) != NULL) {
			*eq = '\0';
			if (strcasecmp(trim(s), key) == 0) {
				snprintf(buffer, size, "%s", trim(eq + 1));
				fclose(f);
				return (unsigned int)strlen(buffer);
			}
		}
	}
	if (f != NULL)
		fclose(f);
	snprintf(buffer, size, "%s", value);
	return (unsigned int)strlen(buffer);
}

/* Under Mono, Font.ToHfont() hands out the Font's own handle, which the Font frees itself. */
int DeleteObject(void *handle)
{
	(void)handle;
	return 1;
}
