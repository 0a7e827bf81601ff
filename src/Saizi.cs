using UnityEngine;
using System.Collections;

/// <summary>
/// The two dice: shown with the given faces up for a time, then hidden.
/// </summary>
public class Saizi : MonoBehaviour
{
    public Transform[] Dice;
    // The die's rotation that turns face n (1-6) up.
    static readonly Vector3[] faceUp = {
        new Vector3(0, 0, 0), new Vector3(90, 0, 0), new Vector3(0, 0, 90),
        new Vector3(0, 0, -90), new Vector3(-90, 0, 0), new Vector3(180, 0, 0)
    };

    private static Saizi self = null;
    public static Saizi Self
    {
        get { return self; }
    }

    void Start()
    {
        if (self == null)
            self = this;
        foreach (Transform d in Dice)
            d.gameObject.SetActive(false);
    }

    public void Play(byte d1, byte d2, float time)
    {
        StopAllCoroutines();
        StartCoroutine(play(new byte[] { d1, d2 }, time));
    }

    IEnumerator play(byte[] faces, float time)
    {
        for (int i = 0; i < Dice.Length; i++)
        {
            Dice[i].gameObject.SetActive(true);
            Dice[i].localEulerAngles = faceUp[(faces[i] + 5) % 6];
        }
        yield return new WaitForSeconds(time);
        foreach (Transform d in Dice)
            d.gameObject.SetActive(false);
    }
}
