/*
 * Attachable hat or back item that adds a linked physical-part object to its base type.
 */
using DraroNor.Common;
using UnityEngine;

namespace DraroNor.Core.Character
{
    public class MixedCharacterCustomizeItem : Setupable
    {
        public GameObject mixedPhysicalPart;
    }
}
