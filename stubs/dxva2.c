/*
 * Stand-in for Dxva2.dll and the one DDC/CI monitor behind it (a device this machine lacks).
 * Mono loads it as libDxva2.so for the DllImports of Display.cs. The monitor can set brightness
 * 0..100, contrast 0..80 and the colour temperatures 5000, 6500, 7500 and 9300 K; it starts at
 * brightness 60, contrast 40 and 6500 K. Each accepted value is printed to stderr.
 */
#include <stdio.h>
#include <string.h>

/* Display.PhysicalMonitor as Mono marshals it on Linux: CharSet.Auto is 128 bytes of UTF-8. */
typedef struct { void *handle; char description[128]; } PhysicalMonitor;

typedef struct { const char *name; int min, value, max; } Value;

static Value brightness = { "brightness", 0, 60, 100 }, contrast = { "contrast", 0, 40, 80 };
static int temperature = 3;						/* index of 6500 K in MC_COLOR_TEMPERATURE */
static const int colors = 0x2 | 0x4 | 0x8 | 0x20;	/* bit n-1 for index n: 2, 3, 4 and 6 */

int GetPhysicalMonitorsFromHMONITOR(void *monitor, unsigned int count, PhysicalMonitor *physical)
{
	if (!monitor || count < 1) return 0;
	physical->handle = monitor;
	strcpy(physical->description, "Stand-in DDC/CI monitor");
	return 1;
}

int GetMonitorCapabilities(void *monitor, int *capabilities, int *temperatures)
{
	*capabilities = 0x2 | 0x4 | 0x8;				/* brightness, contrast, colour temperature */
	*temperatures = colors;
	return 1;
}

int DestroyPhysicalMonitors(unsigned int count, PhysicalMonitor *physical)
{
	return 1;
}

static int set(Value *v, int data)
{
	if (data < v->min || data > v->max) return 0;
	v->value = data;
	fprintf(stderr, "monitor stand-in: %s %d\n", v->name, data);
	return 1;
}

static int get(Value *v, int *min, int *value, int *max)
{
	*min = v->min;
	*value = v->value;
	*max = v->max;
	return 1;
}

int SetMonitorBrightness(void *monitor, int data) { return set(&brightness, data); }
int GetMonitorBrightness(void *monitor, int *min, int *value, int *max) { return get(&brightness, min, value, max); }
int SetMonitorContrast(void *monitor, int data) { return set(&contrast, data); }
int GetMonitorContrast(void *monitor, int *min, int *value, int *max) { return get(&contrast, min, value, max); }

int SetMonitorColorTemperature(void *monitor, int index)
{
	if (index < 1 || index > 8 || !(colors & (1 << (index - 1)))) return 0;
	temperature = index;
	fprintf(stderr, "monitor stand-in: colour temperature %d\n", index);
	return 1;
}

int GetMonitorColorTemperature(void *monitor, int *index)
{
	*index = temperature;
	return 1;
}
