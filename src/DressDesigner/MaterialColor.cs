/*
 * Plain data holder for one colour entry of the designer's lists.
 */
using UnityEngine;

namespace DressDesigner
{
    public class MaterialColor
    {
        public int id;
        public bool unlocked;
        public string name;
        public Color color;
    }
}
