/*
 * Holds three global static bool flags, each starting out false.
 */
using UnityEngine;

public class HallConfig  {


	public static bool UIFrmChatBtns_Enable;
	public static bool UIFrmChat_Enable = false;
	public static bool UIFrmTimePrize_Enable;
	
}
