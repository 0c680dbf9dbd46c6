// SKELETON (compile-only, to be replaced)
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UpgradeItem : MonoBehaviour
{
    public void InitItem(UpgradePopup popup, UpgradesManager.UpgradeTypes type) => throw null;
    public void UpdateButton() => throw null;
}
