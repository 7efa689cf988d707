/* Stand-in for the two Windows calls that BaseBootManager imports from user32.dll: FindWindow and
   SetWindowText. There is one window for the whole process; its title is only kept. Strings come as
   UTF-8 (CharSet.Auto on Linux); the BOOL result is an int. */
#include <string.h>

static char title[1024];

void *FindWindow(const char *className, const char *windowName)
{
	(void)className;
	(void)windowName;
	return title;
}

int SetWindowText(void *hwnd, const char *text)
{
	(void)hwnd;
	strncpy(title, text ? text : "", sizeof title - 1);
	return 1;
}
