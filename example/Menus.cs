// InterfaceController's menu prefabs, as made in the editor (shared/GAPS.md §5).
using System;
using UnityEngine;

public static class Menus
{
    public static void Fill(InterfaceController ic) { }
}
