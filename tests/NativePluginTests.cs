// The native plug-ins' stand-ins (stubs/Native) are found at run time and answer the game's own DllImport declarations as it expects.
using System.Reflection;
using Xunit;

namespace Tests
{
    public class NativePluginTests
    {
        private static object Call<T>(string name, params object[] args) =>
            typeof(T).GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, args);

        [Fact]
        public void Plugin_HTTP_and_NetChat_load_and_answer_success()
        {
            Assert.Null(Call<pelsara_Window_InGame_Report_Player>("Send_Report", "Griefer", "griefing", "Pilot"));

            Assert.Equal(0, Call<pelsara_NetChat>("InitialiseNetChat", 1, 0, 0));
            Assert.Equal(0, Call<pelsara_NetChat>("UpdateNetChatMember", (ushort)3, 1234567890123UL, true));
            Assert.Equal(0, Call<pelsara_NetChat>("GetMembersTalking", new ushort[15], 15));
            Assert.Equal(false, Call<pelsara_NetChat>("GetSelfTalking"));
            Call<pelsara_NetChat>("MuteNetChatMember", (ushort)3, true);
            Call<pelsara_NetChat>("GlobalMuteChat", false);
            Call<pelsara_NetChat>("GlobalDisableMic", false);
            Call<pelsara_NetChat>("RemoveAllNetChatMembers");
            Assert.Equal(0, Call<pelsara_NetChat>("TerminateNetChat"));
        }
    }
}
