/* Stand-in for Windows' user32.dll, which is not on this machine: only PostMessage, the one
 * function the QuickStart notifier imports. It cannot reach a window, so it reports the message
 * it was asked to post on standard error and answers that it was posted. Mono loads it as
 * libuser32.so from beside the calling assembly. */
#include <stdint.h>
#include <stdio.h>

int PostMessage(intptr_t hwnd, int msg, int wParam, int lParam)
{
	fprintf(stderr, "user32 stand-in: PostMessage(hwnd=%ld, msg=0x%X, wParam=%d, lParam=%d)\n",
		(long)hwnd, msg, wParam, lParam);
	return 1;
}
