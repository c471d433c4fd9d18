/*
 * Declares an empty Operator class with no members.
 */
using UnityEngine;

namespace DraroNor
{
    public class Operator
    {

    }
}
