/*
 * Stand-in for User32.dll, the Windows desktop, on the X display that the program runs on.
 * Mono loads it as libUser32.so for the DllImports of MainForm.cs and Display.cs; only the
 * functions that they import are here. Global hot keys are X key grabs on the root window; a
 * press is posted to the form as WM_HOTKEY through Mono's own posted-message ClientMessage.
 * As on Windows, a hot key takes only its own press: the grab freezes the keyboard, and once the
 * press is read it ends, so that the key events after it go on to the focused window.
 */
#include <X11/Xatom.h>
#include <X11/Xlib.h>
#include <X11/keysym.h>
#include <pthread.h>
#include <poll.h>

#define MOD_ALT      0x1
#define MOD_CONTROL  0x2
#define MOD_SHIFT    0x4
#define MOD_WIN      0x8
#define WM_HOTKEY    0x312
#define MAX_KEYS     256

typedef struct { int x, y; } POINT;
typedef struct { long hwnd; int id; KeyCode code; unsigned int mods; } HotKey;

static Display *dpy;
static HotKey keys[MAX_KEYS];
static int count, failed;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static int (*mono_handler)(Display *, XErrorEvent *);

/* Errors of this connection (a grab that another client holds, a window gone) fail the call;
   those of Mono's own connection go on to Mono's handler. */
static int on_error(Display *d, XErrorEvent *e)
{
	if (d == dpy) { failed = 1; return 0; }
	return mono_handler ? mono_handler(d, e) : 0;
}

/* Every use of the connection holds the lock: display() takes it, done() gives it back. */
static Display *display(void)
{
	pthread_mutex_lock(&lock);
	if (!dpy)
	{
		XInitThreads();
		dpy = XOpenDisplay(NULL);
		if (dpy) mono_handler = XSetErrorHandler(on_error);
	}
	if (!dpy) pthread_mutex_unlock(&lock);
	return dpy;
}

static long done(long result)
{
	pthread_mutex_unlock(&lock);
	return result;
}

/* Sends the requests and tells whether X refused one. */
static int synced(void)
{
	failed = 0;
	XSync(dpy, False);
	return !failed;
}

static KeySym keysym(unsigned int vk)
{
	if (vk >= 'A' && vk <= 'Z') return XK_a + (vk - 'A');
	if (vk >= '0' && vk <= '9') return XK_0 + (vk - '0');
	if (vk >= 0x60 && vk <= 0x69) return XK_KP_0 + (vk - 0x60);
	switch (vk)
	{
		case 0x6A: return XK_KP_Multiply;
		case 0x6B: return XK_KP_Add;
		case 0x6D: return XK_KP_Subtract;
		case 0x6F: return XK_KP_Divide;
		case 0xBB: return XK_equal;
		case 0xBC: return XK_comma;
		case 0xBD: return XK_minus;
		case 0xBE: return XK_period;
		case 0xBF: return XK_slash;
		case 0xDD: return XK_bracketright;
		case 0xDE: return XK_apostrophe;
	}
	return NoSymbol;
}

static unsigned int xmods(unsigned int mods)
{
	return (mods & MOD_ALT ? Mod1Mask : 0) | (mods & MOD_CONTROL ? ControlMask : 0) |
		   (mods & MOD_SHIFT ? ShiftMask : 0) | (mods & MOD_WIN ? Mod4Mask : 0);
}

/* Windows hot keys ignore Num Lock (Mod2) and Caps Lock, so each key is grabbed in all four states. */
static const unsigned int locks[] = { 0, LockMask, Mod2Mask, LockMask | Mod2Mask };

static void grab(HotKey *k, int on)
{
	Window root = DefaultRootWindow(dpy);
	for (int i = 0; i < 4; i++)
		if (on) XGrabKey(dpy, k->code, k->mods | locks[i], root, False, GrabModeAsync, GrabModeSync);
		else XUngrabKey(dpy, k->code, k->mods | locks[i], root);
}

/* Posts WM_HOTKEY to the form as Mono's XplatUIX11.PostMessage does it within the program. */
static void post(long hwnd, long msg, long wparam, long lparam)
{
	XEvent ev = { 0 };
	ev.xclient.type = ClientMessage;
	ev.xclient.window = hwnd;
	ev.xclient.message_type = XInternAtom(dpy, "_SWF_PostMessageAtom", False);
	ev.xclient.format = 32;
	ev.xclient.data.l[0] = hwnd;
	ev.xclient.data.l[1] = msg;
	ev.xclient.data.l[2] = wparam;
	ev.xclient.data.l[3] = lparam;
	XSendEvent(dpy, hwnd, False, NoEventMask, &ev);
	XFlush(dpy);
}

/* Waits for key presses without holding the lock, then reads them with it: posts the hot key,
   then ends the grab. */
static void *listen_keys(void *unused)
{
	XEvent ev;
	for (;;)
	{
		struct pollfd fd = { ConnectionNumber(dpy), POLLIN, 0 };
		poll(&fd, 1, 100);
		display();
		while (XPending(dpy))
		{
			XNextEvent(dpy, &ev);
			if (ev.type != KeyPress) continue;
			unsigned int mods = ev.xkey.state & (ShiftMask | ControlMask | Mod1Mask | Mod4Mask);
			for (int i = 0; i < count; i++)
				if (keys[i].code == ev.xkey.keycode && keys[i].mods == mods)
					post(keys[i].hwnd, WM_HOTKEY, keys[i].id, 0);
			XUngrabKeyboard(dpy, ev.xkey.time);
			XFlush(dpy);
		}
		done(0);
	}
	return unused;
}

int RegisterHotKey(long hwnd, int id, unsigned int mods, unsigned int vk)
{
	static pthread_t listener;
	KeySym sym = keysym(vk);
	if (sym == NoSymbol || !display()) return 0;
	HotKey k = { hwnd, id, XKeysymToKeycode(dpy, sym), xmods(mods) };
	int i = 0, added = 0;
	while (i < count && (keys[i].code != k.code || keys[i].mods != k.mods)) i++;
	if (k.code && i == count && count < MAX_KEYS)
	{
		grab(&k, 1);
		if ((added = synced())) keys[count++] = k;
		else grab(&k, 0);
	}
	if (added && !listener) pthread_create(&listener, NULL, listen_keys, NULL);
	return done(added);
}

int UnregisterHotKey(long hwnd, int id)
{
	int removed = 0;
	if (!display()) return 0;
	for (int i = 0; i < count; i++)
		if (keys[i].hwnd == hwnd && keys[i].id == id)
		{
			grab(&keys[i], 0);
			XFlush(dpy);
			keys[i--] = keys[--count];
			removed = 1;
		}
	return done(removed);
}

long GetForegroundWindow(void)
{
	Window focus = None;
	int revert;
	if (!display()) return 0;
	XGetInputFocus(dpy, &focus, &revert);
	return done(focus);
}

int SetForegroundWindow(long hwnd)
{
	if (!display()) return 0;
	XRaiseWindow(dpy, hwnd);
	XSetInputFocus(dpy, hwnd, RevertToParent, CurrentTime);
	return done(synced());
}

/* Mono keeps Form.Opacity in _NET_WM_WINDOW_OPACITY; 0 is full transparency. */
static int transparent(Window w)
{
	Atom type;
	int format;
	unsigned long n, left;
	unsigned char *data = NULL;
	int clear = XGetWindowProperty(dpy, w, XInternAtom(dpy, "_NET_WM_WINDOW_OPACITY", False), 0, 1, False,
		XA_CARDINAL, &type, &format, &n, &left, &data) == Success && format == 32 && n == 1 && *(long *)data == 0;
	if (data) XFree(data);
	return clear;
}

/* The window that shows at the point: down from the root through the mapped windows that hold
   it, passing over a fully transparent one as Windows passes over a layered window with alpha 0.
   A point on a form's frame, inside the outer window and outside the client window that
   Mono hands out as the form's Handle, gives the client window, as Windows gives the form. */
long WindowFromPoint(POINT p)
{
	if (!display()) return 0;
	Window window = DefaultRootWindow(dpy), found = window, root, parent, *children;
	unsigned int n;
	int x = p.x, y = p.y;
	while (found && XQueryTree(dpy, window, &root, &parent, &children, &n))
	{
		found = 0;
		for (int i = n - 1; i >= 0 && !found; i--)
		{
			XWindowAttributes a;
			if (!XGetWindowAttributes(dpy, children[i], &a) || a.map_state != IsViewable) continue;
			int w = a.width + 2 * a.border_width, h = a.height + 2 * a.border_width;
			if (x >= a.x && y >= a.y && x < a.x + w && y < a.y + h && !transparent(children[i]))
			{
				found = children[i];
				x -= a.x + a.border_width;
				y -= a.y + a.border_width;
			}
		}
		if (!found && parent == root && n == 1) window = children[0];	/* the form's frame */
		if (children) XFree(children);
		if (found) window = found;
	}
	return done(window);
}

/* Only the broadcast WM_SYSCOMMAND of MainForm: SC_SCREENSAVE starts the X screen saver,
   SC_MONITORPOWER with 2 blanks the screen as far as X can. */
int PostMessage(long hwnd, int msg, long wparam, long lparam)
{
	if (!display()) return 0;
	if (hwnd == 0xFFFF && msg == 0x112 && wparam == 0xF140) XActivateScreenSaver(dpy);
	if (hwnd == 0xFFFF && msg == 0x112 && wparam == 0xF170 && lparam == 2) XForceScreenSaver(dpy, ScreenSaverActive);
	XFlush(dpy);
	return done(1);
}

long MonitorFromWindow(long hwnd, unsigned int flags)
{
	XWindowAttributes a;
	if (!display()) return 0;
	if (hwnd && XGetWindowAttributes(dpy, hwnd, &a)) return done(XScreenNumberOfScreen(a.screen) + 1);
	return done(DefaultScreen(dpy) + 1);
}
