// SKELETON (compile-only, to be replaced)
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HubSubsystem
{
    public virtual void Init() => throw null;
}

public interface ISaveLoad ;
