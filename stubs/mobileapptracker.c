/* Plain stand-in for the native install-tracking library: prints what it would send. */
#include <stdio.h>

void initNativeCode(const char *advertiserId, const char *advertiserKey)
{
	printf("Tracker: init for advertiser %s\n", advertiserId);
	fflush(stdout);
}

void setDelegate(int enable)
{
	printf("Tracker: delegate %s\n", enable ? "on" : "off");
	fflush(stdout);
}

int trackInstall(void)
{
	printf("Tracker: would send install\n");
	fflush(stdout);
	return 0;
}

void trackAction(const char *action, int isId, double revenue, const char *currencyCode)
{
	printf("Tracker: would send action %s\n", action);
	fflush(stdout);
}
