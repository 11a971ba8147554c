/*
 * Declares a singleton UI panel with no members of its own.
 */
using UnityEngine;

public class GuiIndicator : SingletonUi<GuiIndicator>
{
}
