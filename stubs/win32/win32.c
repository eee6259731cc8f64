/* Stand-in for the few user32.dll, shell32.dll and kernel32.dll entry points the suite calls, for mono on
 * Linux (mapped by dllmap.config). Windows made by mono's WinForms are X11 windows whose handle
 * is the X window id, so the window calls act on the X server; messages cannot be delivered to
 * them from here, so SendMessage answers "nothing done", but for the close command (SC_CLOSE),
 * which X asks of a window as WM_DELETE_WINDOW. SHGetFileInfo answers a file's type name
 * from the shared MIME database, as the shell answers it from the registered file types; shell
 * icons are not available and are reported as not found. */
#include <stdio.h>
#include <string.h>
#include <ctype.h>
#include <stdint.h>
#include <unistd.h>
#include <sys/stat.h>
#include <X11/Xlib.h>
#include <X11/Xatom.h>

/* ---- user32 ---- */

#define LVM_SUBITEMHITTEST 0x1039
#define SW_RESTORE 9
#define ICONIC_STATE 3
#define WM_SYSCOMMAND 0x0112
#define SC_CLOSE 0xF060

static intptr_t close_window(void *hwnd);

intptr_t SendMessage(void *hwnd, int msg, intptr_t wParam, intptr_t lParam)
{
	if (msg == WM_SYSCOMMAND && wParam == SC_CLOSE) return close_window(hwnd);
	return msg == LVM_SUBITEMHITTEST ? -1 : 0;
}

static Display *display(void)
{
	static Display *d;
	if (!d) d = XOpenDisplay(NULL);
	return d;
}

/* The window itself, its top-level ancestor (a child of the root window) and the ancestor that
 * carries the window manager's WM_STATE, if any. */
static int ancestors(Display *d, Window w, Window *top, Window *managed)
{
	Atom wm_state = XInternAtom(d, "WM_STATE", False);
	Window root, parent, *children;
	unsigned int n;
	*managed = 0;
	if (!w) return 0; /* no window (a NULL handle), as user32 fails for it */
	for (;;) {
		Atom type; int format; unsigned long items, after; unsigned char *data = NULL;
		if (!*managed && XGetWindowProperty(d, w, wm_state, 0, 2, False, wm_state, &type, &format, &items, &after, &data) == Success && type == wm_state)
			*managed = w;
		if (data) XFree(data);
		if (!XQueryTree(d, w, &root, &parent, &children, &n)) return 0;
		if (children) XFree(children);
		if (parent == root) { *top = w; return 1; }
		w = parent;
	}
}

int IsIconic(void *hwnd)
{
	Display *d = display();
	Window top, managed;
	int iconic = 0;
	if (!d || !ancestors(d, (Window)hwnd, &top, &managed) || !managed) return 0;
	Atom wm_state = XInternAtom(d, "WM_STATE", False), type; int format; unsigned long items, after; unsigned char *data = NULL;
	if (XGetWindowProperty(d, managed, wm_state, 0, 2, False, wm_state, &type, &format, &items, &after, &data) == Success && data && items > 0)
		iconic = ((long *)data)[0] == ICONIC_STATE;
	if (data) XFree(data);
	return iconic;
}

int ShowWindow(void *hwnd, int nCmdShow)
{
	Display *d = display();
	Window top, managed;
	if (!d || !ancestors(d, (Window)hwnd, &top, &managed)) return 0;
	int wasVisible = !IsIconic(hwnd);
	if (nCmdShow == SW_RESTORE) {
		XMapWindow(d, managed ? managed : top);
		XMapRaised(d, top);
	}
	XFlush(d);
	return wasVisible;
}

int SetForegroundWindow(void *hwnd)
{
	Display *d = display();
	Window top, managed;
	if (!d || !ancestors(d, (Window)hwnd, &top, &managed)) return 0;
	/* Ask a window manager to activate the window, and raise and focus it where none runs. */
	XEvent e;
	memset(&e, 0, sizeof e);
	e.xclient.type = ClientMessage;
	e.xclient.window = managed ? managed : top;
	e.xclient.message_type = XInternAtom(d, "_NET_ACTIVE_WINDOW", False);
	e.xclient.format = 32;
	e.xclient.data.l[0] = 2;
	XSendEvent(d, DefaultRootWindow(d), False, SubstructureRedirectMask | SubstructureNotifyMask, &e);
	XRaiseWindow(d, top);
	XSetInputFocus(d, managed ? managed : (Window)hwnd, RevertToParent, CurrentTime);
	XFlush(d);
	return 1;
}

static int ignore_error(Display *d, XErrorEvent *e) { return 0; }

/* Asks the window to close as a window manager does (mono's WinForms closes the form); like
 * SendMessage, returns once the window has gone, or after 5 s. */
static intptr_t close_window(void *hwnd)
{
	Display *d = display();
	Window top, managed, root, parent, *children;
	unsigned int n;
	if (!d || !ancestors(d, (Window)hwnd, &top, &managed)) return 0;
	XEvent e;
	memset(&e, 0, sizeof e);
	e.xclient.type = ClientMessage;
	e.xclient.window = managed ? managed : top;
	e.xclient.message_type = XInternAtom(d, "WM_PROTOCOLS", False);
	e.xclient.format = 32;
	e.xclient.data.l[0] = XInternAtom(d, "WM_DELETE_WINDOW", False);
	e.xclient.data.l[1] = CurrentTime;
	XSendEvent(d, e.xclient.window, False, NoEventMask, &e);
	XFlush(d);
	XErrorHandler previous = XSetErrorHandler(ignore_error); /* the window is meant to go */
	for (int i = 0; i < 100 && XQueryTree(d, e.xclient.window, &root, &parent, &children, &n); i++) {
		if (children) XFree(children);
		usleep(50000);
	}
	XSetErrorHandler(previous);
	return 0;
}

/* ---- shell32 ---- */

#define SHGFI_TYPENAME 0x400
#define TYPENAME_OFFSET (2 * sizeof(void *) + 260) /* hIcon, iIcon, dwAttributes, szDisplayName[260] (ANSI) */
#define TYPENAME_SIZE 80

/* The English comment of a MIME type, e.g. "Microsoft Excel Worksheet". */
static int mime_comment(const char *type, char *out, size_t size)
{
	char path[512], line[1024];
	snprintf(path, sizeof path, "/usr/share/mime/%s.xml", type);
	FILE *f = fopen(path, "r");
	if (!f) return 0;
	int found = 0;
	while (!found && fgets(line, sizeof line, f)) {
		char *p = strstr(line, "<comment>"), *q;
		if (p && (q = strstr(p += 9, "</comment>"))) {
			*q = 0;
			snprintf(out, size, "%s", p);
			found = 1;
		}
	}
	fclose(f);
	return found;
}

/* The MIME type whose glob is "*.ext", from the shared MIME database's globs2 file. */
static int mime_type(const char *ext, char *out, size_t size)
{
	char line[512];
	FILE *f = fopen("/usr/share/mime/globs2", "r");
	if (!f) return 0;
	int found = 0;
	while (!found && fgets(line, sizeof line, f)) {
		char *type = strchr(line, ':'), *glob;
		if (!type || !(glob = strchr(++type, ':'))) continue;
		*glob++ = 0;
		glob[strcspn(glob, ":\r\n")] = 0;
		if (glob[0] == '*' && glob[1] == '.' && strcasecmp(glob + 2, ext) == 0) {
			snprintf(out, size, "%s", type);
			found = 1;
		}
	}
	fclose(f);
	return found;
}

/* Only the ANSI form of the type name is answered (the caller marshals path and structure as
 * ANSI); a type unknown to the MIME database is named as the shell names it, "XLSX File". */
intptr_t SHGetFileInfo(const char *path, unsigned int attributes, unsigned char *info, unsigned int size, unsigned int flags)
{
	memset(info, 0, size);
	if (!(flags & SHGFI_TYPENAME) || size < TYPENAME_OFFSET + TYPENAME_SIZE) return 0;
	char *name = (char *)info + TYPENAME_OFFSET, type[256];
	const char *slash = strrchr(path, '/'), *dot = strrchr(path, '.');
	if (!dot || (slash && dot < slash) || !dot[1]) { snprintf(name, TYPENAME_SIZE, "File"); return 1; }
	if (mime_type(dot + 1, type, sizeof type) && mime_comment(type, name, TYPENAME_SIZE)) return 1;
	int n = snprintf(name, TYPENAME_SIZE, "%s File", dot + 1);
	for (int i = 0; i < n - 5; i++) name[i] = toupper((unsigned char)name[i]);
	return 1;
}

/* ---- kernel32 ---- */

/* Files here have no 8.3 names: the short path of an existing file or folder is its path, as
 * Windows gives it for names that are short already; 0 for a path that does not exist. Only the
 * UTF-16 form is answered (the caller marshals as Unicode); backslashes count as slashes. */
unsigned int GetShortPathNameW(const uint16_t *longPath, uint16_t *shortPath, unsigned int size)
{
	char path[4096];
	size_t n = 0, i = 0;
	struct stat st;
	for (; longPath[n]; n++) {
		uint16_t c = longPath[n] == '\\' ? '/' : longPath[n];
		if (c < 0x80) { if (i + 1 < sizeof path) path[i++] = (char)c; }
		else if (c < 0x800) { if (i + 2 < sizeof path) { path[i++] = 0xC0 | c >> 6; path[i++] = 0x80 | (c & 0x3F); } }
		else if (i + 3 < sizeof path) { path[i++] = 0xE0 | c >> 12; path[i++] = 0x80 | (c >> 6 & 0x3F); path[i++] = 0x80 | (c & 0x3F); }
	}
	path[i] = 0;
	if (stat(path, &st) != 0) return 0;
	if (n + 1 > size) return n + 1;
	memcpy(shortPath, longPath, (n + 1) * sizeof *longPath);
	return n;
}
