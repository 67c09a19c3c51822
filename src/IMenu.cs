/*
 * Lets an object handle a menu, given a layout and a Menu passed as self.
 */
using UnityEngine;

public interface IMenu
{
    void HandleMenu(MenuLayout layout, Menu self);
}
