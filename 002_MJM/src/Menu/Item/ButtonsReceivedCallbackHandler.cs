/*
 * Declares two callbacks: one receives an array of item locations, the other a list of location
 * button data.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Collections.Generic;
using Menu.Config;
using MJM;
using MJM.Network.UserCustomize;
using MJM.Item;

namespace Menu.Item
{
    public delegate void ItemLocationsReceivedCallback(ItemLocation[] in_locations);
    public delegate void ButtonsReceivedCallback(List<LocationButtons.ButtonData> in_buttons);
  
}
