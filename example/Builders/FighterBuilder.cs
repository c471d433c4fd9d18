using UnityEngine;

namespace DraroNor.Example
{
    public static class FighterBuilder
    {
        public static void Register()
        {
        }
    }
}
