// Stand-in for the device's share sheet (the NativeShare plug-in's API): nothing leaves the machine; each share is
// printed as [share].
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NativeShare
{
    public readonly Dictionary<string, Texture2D> Files = new Dictionary<string, Texture2D>();
    public string Text;

    public NativeShare AddFile(Texture2D texture, string createdFileName = "Image.png")
    {
        Files[createdFileName] = texture;
        return this;
    }

    public NativeShare SetText(string text)
    {
        Text = text;
        return this;
    }

    public void Share()
    {
        Runtime.Log("[share] " + string.Join(", ", Files.Select(f => f.Key + " " + f.Value.width + "x" + f.Value.height)) + " \"" + Text + "\"");
    }
}
