/* Stand-in for Windows' user32.dll, which these machines lack: libuser32.so exports the hotkey
 * calls and SystemParametersInfo as the program declares them. Hotkeys are kept in a table:
 * a registration is accepted unless its keys or its window and id are taken, and released by
 * UnregisterHotKey. No key press is ever reported. The screensaver is reported as not running. */
#include <stdint.h>

#define MAX_HOTKEYS 256
#define SPI_GETSCREENSAVERRUNNING 0x0072

struct hotkey { void *hwnd; int id; unsigned mods; unsigned vk; int used; };
static struct hotkey hotkeys[MAX_HOTKEYS];

int RegisterHotKey(void *hwnd, int id, unsigned mods, unsigned vk)
{
    int i, free_slot = -1;

    for (i = 0; i < MAX_HOTKEYS; i++) {
        if (!hotkeys[i].used) {
            if (free_slot < 0) free_slot = i;
            continue;
        }
        if ((hotkeys[i].mods == mods && hotkeys[i].vk == vk)
            || (hotkeys[i].hwnd == hwnd && hotkeys[i].id == id))
            return 0;
    }
    if (free_slot < 0)
        return 0;
    hotkeys[free_slot] = (struct hotkey){ hwnd, id, mods, vk, 1 };
    return 1;
}

int UnregisterHotKey(void *hwnd, int id)
{
    int i;

    for (i = 0; i < MAX_HOTKEYS; i++) {
        if (hotkeys[i].used && hotkeys[i].hwnd == hwnd && hotkeys[i].id == id) {
            hotkeys[i].used = 0;
            return 1;
        }
    }
    return 0;
}

int SystemParametersInfo(unsigned action, unsigned param, int32_t *value, unsigned winini)
{
    (void)param; (void)winini;
    if (action != SPI_GETSCREENSAVERRUNNING || value == 0)
        return 0;
    *value = 0;
    return 1;
}
