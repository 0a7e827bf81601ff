/*
 * Awake publishes the ChatBox array statically so ShowChatBox can show a message in a given box
 * for ten seconds. Indexes past the array's end and null boxes are skipped.
 */
using UnityEngine;

public class ChatBoxex : MonoBehaviour {
    private const float ShowTime = 10f;

    public UIGameTip[] ChatBox;
   static  UIGameTip[] staticChatBox;

    // Use this for initialization
    void Awake() {
        staticChatBox = ChatBox;
    }

    public static void ShowChatBox(int  index,string msg)
    {
        if (index < staticChatBox.Length && staticChatBox[index] != null)
        {
            staticChatBox[index].ShowTip(msg, ShowTime);
        }
    }
}
