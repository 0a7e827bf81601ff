// Plays the host's part: the input NGUI's camera would send, and a text view of the screen.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Find and Run take the same slash-separated paths that Look prints, so a path copied from Look's
/// output names the same object for a later press, hover or send.
/// </summary>
public static class Host
{
    // A path names objects from a root; name[i] picks the i-th of that name.
    public static GameObject Find(string path)
    {
        IEnumerable<Transform> level = rootTransforms();
        Transform found = null;
        foreach (string part in path.Split('/'))
        {
            string name = part;
            int idx = 0;
            // Only a '[' after at least one character starts an index. The text between it and the
            // last character is parsed, so seat[2] gives the name seat and index 2, and text that
            // is not a number makes int.Parse throw.
            int br = part.IndexOf('[');
            if (br > 0)
            {
                name = part.Substring(0, br);
                idx = int.Parse(part.Substring(br + 1, part.Length - br - 2));
            }
            found = null;
            foreach (Transform t in level)
            {
                // Because of the &&, idx counts down only on objects with the wanted name: for
                // index 2 the first two matches are passed over and the third is taken.
                if (t.name == name && idx-- == 0)
                {
                    found = t;
                    break;
                }
            }
            if (found == null)
                return null;
            level = children(found);
        }
        // Split yields at least one part, so reaching here means every segment matched and found
        // is set.
        return found.gameObject;
    }

    static List<Transform> rootTransforms()
    {
        List<Transform> ret = new List<Transform>();
        foreach (GameObject go in Engine.Roots)
            ret.Add(go.transform);
        return ret;
    }

    static List<Transform> children(Transform t)
    {
        List<Transform> ret = new List<Transform>();
        for (int i = 0; i < t.GetChildCount(); i++)
            ret.Add(t.GetChild(i));
        return ret;
    }

    const string Commands = "commands: look [path], press PATH, hover PATH [off], send PATH METHOD [true|false], quit\n";

    public static string Run(string line)
    {
        // RemoveEmptyEntries keeps runs of spaces from producing empty words.
        string[] w = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return string.Empty;
        if (w[0] == "look")
            return Look(w.Length > 1 ? w[1] : null);
        // Every command except look needs a path, so a bare verb gets the command list.
        if (w.Length < 2)
            return Commands;
        GameObject go = Find(w[1]);
        if (go == null)
            return "no such object\n";
        // NGUI's camera hits no object whose collider is off: the click or hover goes nowhere.
        Collider hit = go.GetComponent<Collider>();
        // send is exempt because it stands for a direct message, not a pointer event. A blocked
        // press or hover still answers ok. An object with no collider at all is not blocked.
        if (hit != null && !hit.enabled && w[0] != "send")
            return "ok\n";
        switch (w[0])
        {
            case "press":
                go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
                go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                return "ok\n";
            case "hover":
                go.SendMessage("OnHover", !(w.Length > 2 && w[2] == "off"), SendMessageOptions.DontRequireReceiver);
                return "ok\n";
            case "send":
                // Only the exact word true sends true; any other fourth word sends false.
                if (w.Length > 3)
                    go.SendMessage(w[2], w[3] == "true", SendMessageOptions.DontRequireReceiver);
                else
                    go.SendMessage(w[2], SendMessageOptions.DontRequireReceiver);
                return "ok\n";
        }
        return Commands;
    }

    // What the screen shows: labels, sprites and visible tiles under the path, each with its path.
    public static string Look(string path)
    {
        StringBuilder sb = new StringBuilder();
        if (path == null)
        {
            foreach (Transform t in rootTransforms())
                look(t, pathOf(t), sb);
        }
        else
        {
            GameObject go = Find(path);
            if (go == null)
                return "no such object\n";
            look(go.transform, path, sb);
        }
        return sb.ToString();
    }

    static string pathOf(Transform t)
    {
        // Counting the earlier siblings with the same name gives the index Find expects: three
        // siblings named mj come out as mj, mj[1] and mj[2].
        List<Transform> siblings = t.parent == null ? rootTransforms() : children(t.parent);
        int idx = 0;
        foreach (Transform s in siblings)
        {
            if (s == t)
                break;
            if (s.name == t.name)
                idx++;
        }
        string name = idx > 0 ? t.name + "[" + idx + "]" : t.name;
        return t.parent == null ? name : pathOf(t.parent) + "/" + name;
    }

    static void look(Transform t, string path, StringBuilder sb)
    {
        // Inactive objects and closed windows (scaled to nothing) show nothing.
        if (!t.gameObject.activeSelf || t.localScale == Vector3.zero || t.name == "Prefabs")
            return;
        Majiang mj = t.GetComponent<Majiang>();
        UILabel label = t.GetComponent<UILabel>();
        UISprite sprite = t.GetComponent<UISprite>();
        if (mj != null)
            sb.AppendLine(path + "  tile " + mj.PaiVal);
        if (label != null && label.enabled && !string.IsNullOrEmpty(label.text))
            sb.AppendLine(path + "  \"" + label.text + "\"");
        if (sprite != null && sprite.enabled)
            sb.AppendLine(path + "  sprite " + sprite.spriteName);
        if (t.GetComponent<UIImageButton>() != null || t.GetComponent<UIButtonMessage>() != null)
            sb.AppendLine(path + "  button");
        // A tile's own children are not listed; its tile line stands for them.
        if (mj != null)
            return;
        List<Transform> kids = children(t);
        // seen numbers same-named children in child order, matching what pathOf would compute,
        // without walking back up the tree for each child.
        Dictionary<string, int> seen = new Dictionary<string, int>();
        foreach (Transform c in kids)
        {
            int n;
            seen.TryGetValue(c.name, out n);
            seen[c.name] = n + 1;
            look(c, path + "/" + (n > 0 ? c.name + "[" + n + "]" : c.name), sb);
        }
    }
}
