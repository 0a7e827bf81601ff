/*
 * Makes the AllMesh array of the first ChangeCol to run Start available through the static
 * GetMesh, which therefore needs that Start to have run first.
 */
using UnityEngine;

public class ChangeCol : MonoBehaviour {
    public Mesh[] AllMesh;
    private static ChangeCol self = null;
    public static ChangeCol Self
    {
        get { return ChangeCol.self; }
    }

	// Use this for initialization
	void Start () {
        if (self == null)
        {
            self = this;
        }
	}

    public static Mesh GetMesh(int index)
    {
        return self.AllMesh[index];
    }
}
