/* STAND-IN, not Windows: the user32 window functions that miroTor and talveNia call through
 * P/Invoke (libuser32.so). Linux has no Win32 windows to find or message, so FindWindow finds
 * none, ShowWindow shows none and SendMessage delivers nothing; all report that. */
#include <stddef.h>

void *FindWindow(const char *className, const void *windowName) { return NULL; }
int ShowWindow(void *window, int command) { return 0; }
int SendMessage(void *window, unsigned int message, unsigned int wParam, void *data) { return 0; }
