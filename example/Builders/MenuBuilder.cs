using UnityEngine;

namespace DraroNor.Example
{
    public static class MenuBuilder
    {
        public static void Register()
        {
        }
    }
}
