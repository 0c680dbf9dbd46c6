// SKELETON (compile-only, to be replaced)
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CloudSaver
{
    public static CloudSaver Instance { get; }
    public void SwitchCloud(bool on) => throw null;
}
