/* Stand-in for NetChat, the PS4 voice chat native plug-in (pelsara_NetChat): no one talks, every call succeeds (0). */
#include <stdio.h>
#include <stdint.h>

/* A C# bool marshals as a 4-byte BOOL (int32_t), both as an argument and as a return value. */

int32_t InitialiseNetChat(int32_t userId, int32_t deviceInId, int32_t deviceOutId)
{
    printf("NetChat: InitialiseNetChat userId=%d deviceInId=%d deviceOutId=%d\n", userId, deviceInId, deviceOutId);
    fflush(stdout);
    return 0;
}

int32_t UpdateNetChatMember(uint16_t roomMemberId, uint64_t accountId, int32_t addMember)
{
    printf("NetChat: UpdateNetChatMember roomMemberId=%u accountId=%llu addMember=%d\n", (unsigned)roomMemberId, (unsigned long long)accountId, addMember);
    fflush(stdout);
    return 0;
}

void RemoveAllNetChatMembers(void)
{
    printf("NetChat: RemoveAllNetChatMembers\n");
    fflush(stdout);
}

/* Fills pTalkingMembers with up to nMaxTalkingMembers ids of members talking and returns how many: none here. */
int32_t GetMembersTalking(uint16_t* pTalkingMembers, int32_t nMaxTalkingMembers)
{
    printf("NetChat: GetMembersTalking nMaxTalkingMembers=%d\n", nMaxTalkingMembers);
    fflush(stdout);
    return 0;
}

void MuteNetChatMember(uint16_t member, int32_t mute)
{
    printf("NetChat: MuteNetChatMember member=%u mute=%d\n", (unsigned)member, mute);
    fflush(stdout);
}

void GlobalMuteChat(int32_t mute)
{
    printf("NetChat: GlobalMuteChat mute=%d\n", mute);
    fflush(stdout);
}

void GlobalDisableMic(int32_t mute)
{
    printf("NetChat: GlobalDisableMic mute=%d\n", mute);
    fflush(stdout);
}

int32_t TerminateNetChat(void)
{
    printf("NetChat: TerminateNetChat\n");
    fflush(stdout);
    return 0;
}

int32_t GetSelfTalking(void)
{
    printf("NetChat: GetSelfTalking\n");
    fflush(stdout);
    return 0;
}
