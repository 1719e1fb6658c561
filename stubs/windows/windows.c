/* Stand-in of the Windows calls the scripts import (user32.dll in commandline, Comdlg32.dll in
   OpenFileDialog_FN and SendSelectPhoto): built by gcc into both libraries beside the assemblies. */
#include <stdio.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>

/* Laid out as OpenFileName in OpenFileDialog_FN.cs; CharSet.Auto marshals its strings as UTF-8. */
typedef struct
{
	int structSize;
	void *dlgOwner, *instance;
	char *filter, *customFilter;
	int maxCustFilter, filterIndex;
	char *file;
	int maxFile;
	char *fileTitle;
	int maxFileTitle;
	char *initialDir, *title;
	int flags;
	short fileOffset, fileExtension;
	char *defExt;
	void *custData, *hook;
	char *templateName;
	void *reservedPtr;
	int reservedInt, flagsEx;
} OpenFileName;

static int indexes[16], values[16], kept;

/* The player's one window. */
void *GetForegroundWindow(void)
{
	return (void *)1;
}

/* Keeps the value for that index and returns the one before. */
void *SetWindowLong(void *hwnd, int index, int value)
{
	int i = 0;
	while (i < kept && indexes[i] != index) i++;
	if (i == kept)
	{
		if (kept == 16) return 0;
		indexes[kept] = index;
		values[kept++] = 0;
	}
	int before = values[i];
	values[i] = value;
	return (void *)(intptr_t)before;
}

int SetWindowPos(void *hwnd, int insertAfter, int x, int y, int cx, int cy, unsigned flags)
{
	printf("SetWindowPos %d %d %d %d\n", x, y, cx, cy);
	fflush(stdout);
	return 1;
}

/* Whether the filter ("Name\0*.jpg;*.png\0...\0\0") shows the file, as the dialog lists only those; no filter shows all. */
static int shown(const char *filter, const char *path)
{
	const char *ext = strrchr(path, '.');
	if (filter == NULL) return 1;
	while (*filter)
	{
		const char *p = filter + strlen(filter) + 1;
		filter = p + strlen(p) + 1;
		while (*p)
		{
			size_t n = strcspn(p, ";");
			if (ext != NULL && p[0] == '*' && strlen(ext) == n - 1 && strncasecmp(p + 1, ext, n - 1) == 0) return 1;
			p += n + (p[n] == ';');
		}
	}
	return 0;
}

/* The file picked in the dialog is the setting SPACEMAN_OPEN_FILE; none, no such file, or one the filter doesn't show, is a cancel. */
int GetOpenFileName(OpenFileName *ofn)
{
	const char *path = getenv("SPACEMAN_OPEN_FILE");
	struct stat st;
	if (path == NULL || stat(path, &st) != 0 || !S_ISREG(st.st_mode) || !shown(ofn->filter, path) || strlen(path) >= (size_t)ofn->maxFile) return 0;
	strcpy(ofn->file, path);
	return 1;
}
