/*
 * Holds one editor-assigned object reference and has no behaviour.
 */
using UnityEngine;

namespace DraroNor.Widgets
{
    public class ScenePrefab : MonoBehaviour
    {
        public Object scene;
    }

}
