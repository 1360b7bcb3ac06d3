/* Stand-in for Plugin_HTTP, the native plug-in that posts an abuse report (pelsara_Window_InGame_Report_Player.Send_Report). */
#include <stdio.h>

/* [DllImport("Plugin_HTTP")] void Send_Report(string, string, string): strings marshal as UTF-8 char* */
void Send_Report(const char* username, const char* abuseType, const char* reportingPlayer)
{
    printf("Plugin_HTTP: Send_Report username=\"%s\" abuseType=\"%s\" reportingPlayer=\"%s\"\n", username, abuseType, reportingPlayer);
    fflush(stdout);
}
