using Xunit;

public class SmokeTests
{
    [Fact]
    public void Login_sit_ready_deal()
    {
        using (Table t = new Table())
        {
            t.Until(() => MessageLogic.m_LoginState == (byte)CStateType.PLAYING);
            t.Until(() => Host.Find("UI/UIMainOper/btnBegin").activeSelf);
            Host.Run("send UI/UIMainOper sm_Begin_Click");
            t.Until(() => GameRun.Self.CurrGameState == 2);
            t.Run(8);
            Assert.Equal(14, GameRun.Self.playerHandsPai.GetPlayerPai(0).FindAll(v => v != 0).Count);
        }
    }
}
