using UnityEngine;

namespace DraroNor.Example
{
    public static class ArenaBuilder
    {
        public static void Register()
        {
        }
    }
}
