/*
 * Stand-in for the Bluetooth stack and headset (bluetooth2.dll's bt_* functions and widcomm.dll's
 * BTRestart and BTPairingWizard), which this machine lacks. Built into libbluetooth2.so and mapped
 * by the dllmap of ZenvaLio.exe.config.
 *
 * It posts its messages to the BluetoothClient window as the real stack does: under Mono a
 * ClientMessage with atom _SWF_PostMessageAtom reaches that window's WndProc.
 * Settings (environment):
 *   ZENVALIO_HEADSETS          paired headsets, "name|address;name|address"
 *   ZENVALIO_BT_AUDIO_DEVICE   the headset's audio device name (default "Bluetooth Audio")
 *   ZENVALIO_BT_FIFO           control FIFO for the person's side, one line each:
 *                              button, reject, headset off, headset on, dongle out, dongle in, error
 */
#include <X11/Xlib.h>
#include <fcntl.h>
#include <poll.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define WM_BT_AVAILABLE         0x0401
#define WM_BT_UNAVAILABLE       0x0402
#define WM_HS_CONNECTED         0x0403
#define WM_HS_DISCONNECTED      0x0404
#define WM_HS_AUDIOCONNECTED    0x0405
#define WM_HS_AUDIODISCONNECTED 0x0406
#define WM_HS_ERROR             0x0407
#define WM_HS_BUTTONPRESSED     0x0408
#define WM_HS_REJECT            0x0409

#define MAX_HEADSETS 16

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static Display *display = NULL;
static Atom post_atom;
static long window = 0;
static char last_error[256] = "";
static char names[MAX_HEADSETS][128];
static char addresses[MAX_HEADSETS][128];
static int headset_count = 0;
static char connected[128] = "";
static int dongle_in = 1;
static int headset_on = 1;
static pthread_t control_thread;
static int control_started = 0;

static void post(int msg, long wparam)
{
	XEvent ev;
	pthread_mutex_lock(&lock);
	if (display != NULL && window != 0) {
		memset(&ev, 0, sizeof(ev));
		ev.xclient.type = ClientMessage;
		ev.xclient.display = display;
		ev.xclient.window = window;
		ev.xclient.message_type = post_atom;
		ev.xclient.format = 32;
		ev.xclient.data.l[0] = window;
		ev.xclient.data.l[1] = msg;
		ev.xclient.data.l[2] = wparam;
		ev.xclient.data.l[3] = 0;
		XSendEvent(display, window, False, NoEventMask, &ev);
		XFlush(display);
	}
	pthread_mutex_unlock(&lock);
}

static int paired(const char *address)
{
	int i;
	for (i = 0; i < headset_count; i++)
		if (strcmp(addresses[i], address) == 0)
			return 1;
	return 0;
}

/* One line of the person's side. */
static void control(char *line)
{
	line[strcspn(line, "\r\n")] = 0;
	if (strcmp(line, "button") == 0)
		post(WM_HS_BUTTONPRESSED, 0);
	else if (strcmp(line, "reject") == 0)
		post(WM_HS_REJECT, 0);
	else if (strcmp(line, "error") == 0)
		post(WM_HS_ERROR, 0);
	else if (strcmp(line, "headset off") == 0) {
		headset_on = 0;
		if (connected[0] != 0)
			post(WM_HS_DISCONNECTED, 0);
	} else if (strcmp(line, "headset on") == 0) {
		headset_on = 1;
		if (connected[0] != 0)
			post(WM_HS_CONNECTED, 0);
	}
	else if (strcmp(line, "dongle out") == 0) {
		dongle_in = 0;
		connected[0] = 0;
		post(WM_BT_UNAVAILABLE, 0);
	} else if (strcmp(line, "dongle in") == 0) {
		dongle_in = 1;
		post(WM_BT_AVAILABLE, 0);
	}
}

static void *control_loop(void *arg)
{
	const char *path = getenv("ZENVALIO_BT_FIFO");
	char line[256];
	FILE *fifo;
	(void)arg;
	/* Opened for reading and writing, the FIFO never reaches end of file between writers. */
	if (path == NULL || (fifo = fopen(path, "r+")) == NULL)
		return NULL;
	while (fgets(line, sizeof(line), fifo) != NULL)
		control(line);
	return NULL;
}

int bt_initialize(long hwnd)
{
	const char *setting = getenv("ZENVALIO_HEADSETS");
	char *list, *item, *save = NULL;

	pthread_mutex_lock(&lock);
	/* A display of its own, used only under the lock (XInitThreads would come too late here). */
	if (display == NULL)
		display = XOpenDisplay(NULL);
	if (display == NULL) {
		strcpy(last_error, "The Bluetooth stack cannot reach the window system");
		pthread_mutex_unlock(&lock);
		return 0;
	}
	post_atom = XInternAtom(display, "_SWF_PostMessageAtom", False);
	window = hwnd;
	headset_count = 0;
	if (setting != NULL) {
		list = strdup(setting);
		for (item = strtok_r(list, ";", &save); item != NULL && headset_count < MAX_HEADSETS; item = strtok_r(NULL, ";", &save)) {
			char *bar = strchr(item, '|');
			if (bar == NULL)
				continue;
			*bar = 0;
			snprintf(names[headset_count], 128, "%s", item);
			snprintf(addresses[headset_count], 128, "%s", bar + 1);
			headset_count++;
		}
		free(list);
	}
	if (!control_started)
		control_started = pthread_create(&control_thread, NULL, control_loop, NULL) == 0;
	pthread_mutex_unlock(&lock);
	if (dongle_in)
		post(WM_BT_AVAILABLE, 0);
	return 1;
}

void bt_finalize(void)
{
	pthread_mutex_lock(&lock);
	window = 0;
	connected[0] = 0;
	pthread_mutex_unlock(&lock);
}

void bt_getLastErrorText(char *text)
{
	snprintf(text, 256, "%s", last_error);
}

int bt_testAudioDeviceName(const char *name)
{
	const char *device = getenv("ZENVALIO_BT_AUDIO_DEVICE");
	return strcmp(name, device != NULL ? device : "Bluetooth Audio") == 0;
}

int bt_searchHeadsets(void)
{
	return dongle_in ? headset_count : 0;
}

int bt_getHeadsetName(int hid, char *buffer, int maxLen)
{
	snprintf(buffer, maxLen, "%s", hid >= 0 && hid < headset_count ? names[hid] : "");
	return 1;
}

int bt_getHeadsetAddress(int hid, char *buffer, int maxLen)
{
	snprintf(buffer, maxLen, "%s", hid >= 0 && hid < headset_count ? addresses[hid] : "");
	return 1;
}

int bt_connectHeadset(const char *address)
{
	if (dongle_in && headset_on && paired(address)) {
		snprintf(connected, sizeof(connected), "%s", address);
		post(WM_HS_CONNECTED, 0);
		return 1;
	}
	snprintf(last_error, sizeof(last_error), "Headset %s cannot be reached", address);
	post(WM_HS_ERROR, 0);
	return 0;
}

int bt_disconnectHeadset(void)
{
	if (connected[0] == 0)
		return 0;
	connected[0] = 0;
	post(WM_HS_DISCONNECTED, 0);
	return 1;
}

void bt_startAudio(void)
{
	if (connected[0] != 0 && headset_on)
		post(WM_HS_AUDIOCONNECTED, 0);
}

void bt_stopAudio(void)
{
	if (connected[0] != 0)
		post(WM_HS_AUDIODISCONNECTED, 0);
}

void BTRestart(void)
{
	connected[0] = 0;
	post(WM_BT_UNAVAILABLE, 1);
	if (dongle_in)
		post(WM_BT_AVAILABLE, 1);
}

int BTPairingWizard(void)
{
	return 1;
}
