/* Stand-in for the Windows API (kernel32.dll, user32.dll) that OGGPLayer.cs calls. */
#define _POSIX_C_SOURCE 200809L
#include <dlfcn.h>
#include <stdio.h>

static void *handles[64];
static int count;

static int hand_out(void *p)
{
	if (!p || count == 63)
		return 0;
	handles[++count] = p;
	return count;
}

int LoadLibraryA(const char *name)
{
	return hand_out(dlopen(name, RTLD_NOW));
}

int GetProcAddress(int module, const char *name)
{
	return hand_out(dlsym(handles[module], name));
}

int CallWindowProc(int proc, char *a, char *b, char *c, char *d)
{
	int (*f)(char *, char *, char *, char *) = (int (*)(char *, char *, char *, char *))handles[proc];
	return f(a, b, c, d);
}

int MessageBox(int hwnd, const char *text, const char *caption, int type)
{
	fprintf(stderr, "%s: %s\n", caption, text);
	return 1;
}
