/*
 * Writes local time as HH:mm into this object's label at start and every 60 seconds.
 */
using UnityEngine;
using System;

public class UISysTime : MonoBehaviour
{
    private UILabel lbTime;

    void Start()
    {
        this.lbTime = this.transform.GetComponent<UILabel>();
        InvokeRepeating("updateTime", 0, 60);
    }

    void updateTime()
    { 
        lbTime.text = System.DateTime.Now.ToString("HH:mm");
    }

}
