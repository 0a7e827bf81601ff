/*
 * Spawns effect prefabs from uieffectobject as children of this object, at a given local position
 * and scale, and destroys each one after a set time. Show_JiaB, Show_TingP and Show_LongW each
 * choose the prefab by UIeffectType and set the position, scale and lifetime. Show_JiaB also
 * writes its count into the spawned effect's label. The first instance to run Start becomes Self.
 */
using UnityEngine;



public class UIeffectHelper : MonoBehaviour 
{
	public GameObject[] uieffectobject;

	private static UIeffectHelper self = null;
	
	public static UIeffectHelper Self
	{
		get { return UIeffectHelper.self; }
	}
	
	void Start ()
	{
		 
        if (self == null) 
        {
            self = this; 
        }
	}


    /// <summary>
    /// The enum value is used directly as an index into uieffectobject, so the array must be
    /// ordered to match UIeffectType. Destroy is scheduled before returning, so callers can change
    /// the object only until time seconds pass.
    /// </summary>
    GameObject Showeffect(UIeffectType effectindex, Vector3 pos, Vector3 size, float time)
    {
        
        GameObject effectObj = GameObject.Instantiate(uieffectobject[(int)effectindex]) as GameObject;
        effectObj.transform.parent = transform;
        effectObj.transform.localPosition=pos;
        effectObj.transform.localScale = size;
        effectObj.transform.localRotation = Quaternion.identity;
        GameObject.Destroy(effectObj,time);
        return effectObj;
     



    }
        
   //---------------------------
   //显示 加倍设置
   //---------------------------
    public   void Show_JiaB( byte playindex,byte jiabcs)
    {
        Vector3 eff_pos= new Vector3(0,0,0);
        Vector3 eff_size = new Vector3(0.8f, 0.8f, 0.8f);
        float eff_dtime = 2f;
        // Seat 0 gets the effect below center; any other seat gets it above.
        if (playindex == 0)
        {
            eff_pos = new Vector3(0, -120, 0);
        }
        else
        {
            eff_pos = new Vector3(0, 120, 0);
        }

        GameObject effectObj = Showeffect(UIeffectType.JiaB, eff_pos, eff_size, eff_dtime);

        // Relies on the prefab having a child named jiabei, which has a child shuzi holding a
        // UILabel.
        Transform imgJiabei = effectObj.transform.FindChild("jiabei").GetComponent<Transform>();
        UILabel lbjiabei = imgJiabei.FindChild("shuzi").GetComponent<UILabel>();

        lbjiabei.text = jiabcs.ToString();

    }

   //---------------------------
   //显示听牌特效
   //---------------------------
   public void  Show_TingP(byte playindex)
   {

       Vector3 eff_pos = new Vector3(0, 0, 0);
       Vector3 eff_size = new Vector3(0.8f, 0.8f, 0.8f);
       float eff_dtime = 2;

       if (playindex == 0)
       {
           eff_pos = new Vector3(0, -150, 0);
       }
       else
       {
           eff_pos = new Vector3(0, 150, 0);
       }


       Showeffect(UIeffectType.TingP, eff_pos, eff_size, eff_dtime);


   }

   //---------------------------
   //显示龙王 屯炸
   //---------------------------
   public void Show_LongW()
   {

       Vector3 eff_pos = new Vector3(0, 0, 0);
       Vector3 eff_size = new Vector3(45, 45, 45);
       float eff_dtime = 8;
        


       Showeffect(UIeffectType.LongW, eff_pos, eff_size, eff_dtime);


   }

}
