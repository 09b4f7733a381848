/*
 * Config record for a buff: id, price array, name, icon, duration and description.
 */
using UnityEngine;

public class CrystalBuffConfig : GameConfigData
{
        public string id;
        public int[] price;
        public string name;
        public string icon;
        public int duration;
        public string desc;
    

}
