// SKELETON (compile-only, to be replaced)
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum SelectionState { Normal, Selected, Selectable, Unselectable, Blocked }
