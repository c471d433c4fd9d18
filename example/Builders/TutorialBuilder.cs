using UnityEngine;

namespace DraroNor.Example
{
    public static class TutorialBuilder
    {
        public static void Register()
        {
        }
    }
}
