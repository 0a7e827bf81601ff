/*
 * The first instance to start becomes Self. A SocketException from the connect or from the login
 * send is logged instead of stopping the scene. The SendMsg methods each pass message id 4, with
 * the sub-id their name carries, plus their arguments to MessageLogic.Send.
 */
using UnityEngine;

/// <summary>
/// In the scene: connects and logs in when it starts, hands the received messages to
/// MessageLogic each frame, and sends the table's messages.
/// </summary>
public class GameMsg : MonoBehaviour
{
    private static GameMsg self = null;
    public static GameMsg Self
    {
        get { return self; }
    }

    void Start()
    {
        if (self == null)
            self = this;
        try
        {
            MessageLogic.Connect(GameConfig.ServerIP, GameConfig.ServerPort);
            MessageLogic.Send(1, 1, GameConfig.UserName);
        }
        catch (System.Net.Sockets.SocketException e)
        {
            Debug.LogError("cannot reach the server " + GameConfig.ServerIP + ":" + GameConfig.ServerPort + ": " + e.Message);
        }
    }

    void Update()
    {
        MessageLogic.Dispatch();
    }

    public void SendMsg_4_1(bool ready)
    {
        MessageLogic.Send(4, 1, ready);
    }

    public void SendMsg_4_10()
    {
        MessageLogic.Send(4, 10);
    }

    public void SendMsg_4_11()
    {
        MessageLogic.Send(4, 11);
    }

    public void SendMsg_4_13(byte opt, byte pai)
    {
        MessageLogic.Send(4, 13, opt, pai);
    }

    public void SendMsg_4_21(PaiOper oper, byte pai)
    {
        // The operation goes out as its byte value, so the server reads it by PaiOper's numbering.
        MessageLogic.Send(4, 21, (byte)oper, pai);
    }

    public void SendMsg_4_22(byte pai)
    {
        MessageLogic.Send(4, 22, pai);
    }

    public void SendMsg_4_100()
    {
        MessageLogic.Send(4, 100);
    }
}
