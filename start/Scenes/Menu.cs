// The "Menu.cs" scene builder.
// (in progress)
using UnityEngine;

public static partial class Scenes
{
    static void BuildMenu()
    {
    }

    static void BuildCredits()
    {
    }

}
