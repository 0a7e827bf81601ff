/*
 * Scores a finished hand and shows the result popup as a singleton component. HuTypeFX must run
 * first: it stores the result code in Ret and fills heJfanshu and allwincoin from the bit fields,
 * this seat's tile lists and room settings. ShowHuOpt then calls Show, which starts the scale-up
 * coroutine and activates backgrounds and blank labels. It then enables and positions buttons by
 * Ret and showBei, and writes labels through ShowLabel and GetCoinNumStr. Init hides everything
 * and clears the running totals.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;


using UnityEngine;
using System.Collections;

public class HuOpt : MonoBehaviour
{
	public Transform[] butt;
	public UILabel[] Label;
	public Transform[] back;
	
	bool duijiaIdf=false;
	public bool DuijiaIdf
    {
        get { return duijiaIdf; }
    }
	
	
	byte Ret;
	private static HuOpt huopt=null;
    public static HuOpt Self
    {
        get { return huopt; }
    }
	
	
	public int QiHufanshu=16;
	private int Caifbl
    {
        get { return GameRun.Self.CaifuPower; }
    }
    private long Fanjdj
    {
        get { return Room.currRoomInfo.diJin; }
    }
    private byte Jiabcu
    {
        get { return GameRun.Self.playjbci; }
    }
	
	private long allfenshu=0;
	private long heJfanshu=0;
	private long allwincoin=0;
	// Use this for initialization
	void Start () {
		// The first instance started becomes Self, and later instances do not replace it.
		if(huopt==null)
		{huopt=this;}
	
		Init();
	}

	/// <summary>
	/// Resets allfenshu and allwincoin but leaves heJfanshu, so a stale value stays until the next
	/// HuTypeFX.
	/// </summary>
	public  void Init()
	{
		foreach(Transform btn in butt)
		{
			btn.gameObject.SetActiveRecursively(false);
		}
		foreach(Transform bg in back)
		{
			bg.gameObject.SetActiveRecursively(false);
		}
        foreach (UILabel lb in Label)
        {
            lb.transform.gameObject.SetActiveRecursively(false);
        }
		
		allfenshu=0;
		allwincoin=0;
	}
	
	public void Show()
	{
        Potanim();
		foreach(Transform bg in back)
		{
			bg.gameObject.SetActiveRecursively(true);
		}
		foreach(UILabel lb in Label)
		{
            lb.transform.gameObject.SetActiveRecursively(true);
			lb.text=string.Empty;
		}
	}
	
	
	public void HuTypeFX(byte ret,long hutype0,long hutype1)
	{
		Ret=ret;
		// Each item decoded from the two bit fields adds its fan to the total, and an item with
		// fan 0 still adds 1.
		RETSuanfen sf=new RETSuanfen();
		sf.GetArr(sf.itemArr,(UInt64)hutype0,(UInt64)hutype1);
		foreach(sfItem item in sf.itemArr)
		{
			// allfenshu keeps growing across HuTypeFX calls until Init clears it.
			allfenshu+=item.fan;
			if(item.fan==0)
			{allfenshu++;}
		}
		sf.buhua=GameRun.Self.playerBuhuaPai.GetPlayerPai(0);
		sf.hands=GameRun.Self.playerHandsPai.GetPlayerPai(0);
		sf.cpg=GameRun.Self.playerCpgPai.GetPlayerPai(0);
        
        sf.Anindex = GameRun.Self.playerCpgPai.GetAngangIndex(0);//获取到当前暗杠数量

		int  bfanshu=0;
		// Counts the non-zero entries in seat 0's buhua list, one point each.
		foreach( byte  pai in sf.buhua)
		{
			if(pai>0)
			{bfanshu++;}
					
		}
		
		// Eight or more such entries score 0 here rather than 8.
		if(bfanshu>=8)
		{bfanshu=0;}
        int hfanshu = 0;
		foreach( byte  pai in sf.hands)
		{
			// Every copy of LaiziArr[0] in hand or in the cpg list doubles the total below.
			if(pai == GameRun.Self.LaiziArr[0] )
			{hfanshu++;}
					
		}
		foreach( byte  pai in sf.cpg)
		{
			if(pai == GameRun.Self.LaiziArr[0] )
			{hfanshu++;}					
		}
		allfenshu+=bfanshu;
		// For example, with allfenshu 5, two matching tiles and Jiabcu 1, the result is 5 × 4 × 2
		// = 40.
		heJfanshu=allfenshu*((int)Mathf.Pow(2, hfanshu))*((int)Mathf.Pow(2, Jiabcu));
		allwincoin=heJfanshu*Caifbl*Fanjdj;
	}
	
	
	
	public void ShowHuOpt(bool showBei)
	{

		Show();
        // The two visible buttons sit 55 units left and right of centre, and a lone button is
        // centred.
        int buffx = 55;
		if(showBei)
		{
			// A Ret other than 0 or 1 shows only the backgrounds and blank labels, with no button.
			if(Ret==0)
			{
				butt[1].gameObject.SetActiveRecursively(true);
				butt[0].gameObject.SetActiveRecursively(true);
                butt[1].localPosition = new Vector3(-buffx, butt[1].localPosition.y, butt[1].localPosition.z);
                butt[0].localPosition = new Vector3(buffx, butt[0].localPosition.y, butt[0].localPosition.z);
				ShowLabel(0);
			}
			else if(Ret==1)
			{

				butt[1].gameObject.SetActiveRecursively(true);
                butt[1].localPosition = new Vector3(0, butt[1].localPosition.y, butt[1].localPosition.z);
				ShowLabel(2);
			}
		}
		else 
		{

			butt[2].gameObject.SetActiveRecursively(true);
			butt[0].gameObject.SetActiveRecursively(true);

            butt[2].localPosition = new Vector3(-buffx, butt[2].localPosition.y, butt[2].localPosition.z);
            butt[0].localPosition = new Vector3(buffx, butt[0].localPosition.y, butt[0].localPosition.z);
			ShowLabel(1);
		}
	}


	
	private void ShowLabel(byte index)
	{
		if(index==0)
		{
			
			Label[0].text=GameString.cnString.Hu_fanshu;
			Label[1].text=GetCoinNumStr(heJfanshu)+GameString.cnString.Sf_fan;
			// If the win exceeds the coins held by Desk.Players[1], Label[4] gets a message and
			// Label[2] stays blank.
			if(allwincoin>Desk.Players[1].GetCoin(Room.currRoomInfo.coinType))
			{
				Label[4].text=GameString.cnString.Hu_dafeiplay;
				
			}
			else
			{
			
				Label[2].text=GetCoinNumStr(allwincoin)+GameString.cnString.Hu_Coin;
			}
		}
		else if(index==1)
		{
			Label[0].text=GameString.cnString.Hu_fanshu;
			Label[1].text=GetCoinNumStr(heJfanshu)+GameString.cnString.Sf_fan;
			Label[3].text=GameString.cnString.Hu_jiabei;
			if(allwincoin>Desk.Players[1].GetCoin(Room.currRoomInfo.coinType))
			{
				Label[4].text=GameString.cnString.Hu_dafeiplay;
				
			}
			else
			{
			
				Label[2].text=GetCoinNumStr(allwincoin)+GameString.cnString.Hu_Coin;
			}
		}
		else if(index==2)
		{
			// Only Label[4] gets text here, and the fan and coin labels stay empty.
			Label[4].text=GameString.cnString.Hu_weidaqihu;
		}
	}
	
	//得到金字额显示字符串
	public string GetCoinNumStr(long num)
	{
		string numstr = string.Empty;

		long xishu, fraction;
		// Truncates to two decimals, so 123456789 gives "1.23" plus coinScale[8] and 12345 gives
		// "1.23" plus coinScale[4].
		if(num >= 100000000)
		{
			xishu = num / 100000000;
			fraction = num % 100000000 / 1000000; 
			numstr = xishu + "." + fraction.ToString("D2") + ConstString.coinScale[8];
		}
		else if(num >= 10000)
		{
			xishu = num / 10000;
			fraction = num % 10000 / 100;
			numstr = xishu + "." + fraction.ToString("D2") + ConstString.coinScale[4];
		}
		else if(num > 0)
		{
			// Values from 1 to 9999 print as plain digits, and negative values fall through to an
			// empty string.
			numstr = num.ToString();
		}
		if(num == 0)
			numstr = "0";

		return numstr;
	}



    private void  Potanim()
    { 
        float showtime = 0.1f;
        StartCoroutine(Playpotanim(showtime));

    }
    /// <summary>
    /// Scales the popup from 0 toward 1.5 over duration seconds. The last frame may stop just short
    /// of 1.5, because the ratio is taken before the loop checks the time.
    /// </summary>
    IEnumerator Playpotanim(float duration)
    {

        float passTime = 0;
        float starttime = Time.time;
        float ratio = 0.0f;
        float size = 0;
        while (passTime < duration)
        {
            passTime = Time.time - starttime;
            ratio = passTime / duration;
            size = Mathf.Lerp(0, 1.5f, ratio);
            this.transform.localScale = new Vector3(size, size, size);
            // Yielding a plain value resumes the coroutine on the next frame.
            yield return 2;
        }
        yield return 2;
    }
}
