using UnityEngine;

namespace DraroNor.Example
{
    public static class GameBuilder
    {
        public static void Register()
        {
        }
    }
}
