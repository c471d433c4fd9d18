/*
 * Represents one row of the server list, showing name, IP and OS text. When clicked, it reports
 * its stored address and itself to the select listener.
 */
using UnityEngine;
using UnityEngine.UI;
using DraroNor.Core.Other;

namespace DraroNor
{
    public class UIHostItem : MonoBehaviour
    {
        public Text label;
        public Text ipLabel;
        public Text osLabel;
        public string ipAddress;
        public float timeoutLeft;

        private ServerSelectListener listener;

        public void UpdateServerInfo(string name, string ip, string os
            , ServerSelectListener selectListener)
        {
            this.listener = selectListener;

            // Hyphens in the name become spaces, e.g. "Room-One" shows as "Room One".
            this.label.text = name.Replace("-", " ");
            RectTransform l = this.label.GetComponent<RectTransform>();
            // The label width is resized to fit its text, while the height is kept. The IP label
            // below gets the same treatment.
            l.sizeDelta = new Vector2(this.label.preferredWidth, l.sizeDelta.y);

            this.ipAddress = ip;
            this.ipLabel.text = ip;
            l = this.ipLabel.GetComponent<RectTransform>();
            l.sizeDelta = new Vector2(this.ipLabel.preferredWidth, l.sizeDelta.y);

            this.osLabel.text = os;
        }

        /// <summary>
        /// Stores only the listener and address, without changing any label text or sizes.
        /// </summary>
        public void UpdateServerInfo2(string ip, string os
            , ServerSelectListener selectListener)
        {
            this.listener = selectListener;
            this.ipAddress = ip;
        }

        public void OnServerSelect()
        {
            if (listener != null)
            {
                listener.OnServerSelect(this.ipAddress, this);
            }
        }

        public void SetAsUnSelected()
        {
            // This is the fixed tint for unselected rows. Selected rows use white.
            Color c = new Color(0.8980392f, 0.7921569f, 0.56078434f);
            this.label.color = c;
            this.ipLabel.color = c;
            this.osLabel.color = c;
        }

        public void SetAsSelected()
        {
            // A row with no address keeps whatever colour it had instead of turning white.
            if (this.ipAddress == null) return;

            Color c = new Color(1f, 1f, 1f);
            this.label.color = c;
            this.ipLabel.color = c;
            this.osLabel.color = c;
        }
    }
}
