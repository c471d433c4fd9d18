/*
 * Shows discovered LAN servers as UI entries under a layout group and keeps the list current.
 * AddItems parses a comma-separated announcement, then creates or refreshes the entry for that IP
 * with a 2-second timeout. FixedUpdate counts those timeouts down, removes expired entries and
 * shows a placeholder entry whose ipAddress is null while the list is empty. OnServerSelect tracks
 * a single selected entry. MyResize sets the container's height from the number of children.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DraroNor.Core.Other;

namespace DraroNor
{
    public class UIHostList : MonoBehaviour, ServerSelectListener
    {
        public VerticalLayoutGroup layout;
        public GameObject gameEntryServerPrefab;
        public GameObject gameEntryServerPrefab_holder;
        public RectTransform containerBorder;

        /// <summary>
        /// Null when nothing is selected; it is compared with entry IP addresses so that an
        /// expiring selected server also clears the selection.
        /// </summary>
        public string currentSelectedServerAddress { get; private set; }
        private UIHostItem selectedServer;

        public void ClearAllItems()
        {
            foreach (Transform child in layout.transform)
            {
                Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// Counts down each real entry's timeout and destroys expired entries. It then adds a
        /// placeholder when no children remain, or drops it once real entries exist.
        /// </summary>
        private void FixedUpdate()
        {
            List<GameObject> gameObjectsToRemoved = new List<GameObject>();
            int original_ChildCount = layout.transform.childCount;

            foreach (Transform child in layout.transform)
            {
                UIHostItem ui = child.gameObject.GetComponent<UIHostItem>();
                // Placeholders have a null ipAddress, so they never count down and never expire
                // here.
                if (ui.ipAddress != null)
                    ui.timeoutLeft -= Time.fixedDeltaTime;

                if (ui.timeoutLeft < 0)
                {
                    if (currentSelectedServerAddress == ui.ipAddress)
                    {
                        currentSelectedServerAddress = null;
                        selectedServer = null;
                    }

                    gameObjectsToRemoved.Add(child.gameObject);
                }
            }

            for (int i = 0; i < gameObjectsToRemoved.Count; i++)
            {
                Destroy(gameObjectsToRemoved[i]);
            }
            gameObjectsToRemoved.Clear();
            gameObjectsToRemoved = null;

            // Destroy takes effect at the end of the frame, so entries destroyed above are still
            // seen by this loop and by childCount below.
            int entryCount = 0;
            GameObject gameEntryPlaceHolder = null;

            foreach (Transform child in layout.transform)
            {
                UIHostItem ui = child.gameObject.GetComponent<UIHostItem>();
                if (ui.ipAddress != null)
                {
                    entryCount++;
                }
                else
                {
                    gameEntryPlaceHolder = child.gameObject;
                }
            }

            // A placeholder is created only when the layout has no children at all, not merely no
            // real entries.
            if (entryCount == 0 && layout.transform.childCount <= 0)
            {
                GameObject newPlaceholderEntry = Instantiate(gameEntryServerPrefab_holder, layout.transform);
                UIHostItem ui = newPlaceholderEntry.GetComponent<UIHostItem>();
                ui.UpdateServerInfo2(null, string.Empty, this);
                ui.timeoutLeft = 2;
            }
            else if (entryCount > 0 && gameEntryPlaceHolder != null)
            {
                Destroy(gameEntryPlaceHolder);
                gameEntryPlaceHolder = null;
            }

            // Resizes only when the child count changed during this step.
            if (original_ChildCount != layout.transform.childCount)
            {
                MyResize();
            }
        }

        /// <summary>
        /// Ignores any datagram that lacks the leading LAN tag or has fewer than three fields. For
        /// example " LAN, host ,1 " yields the fields "HOST" and "1".
        /// </summary>
        public void AddItems(string ip, string data)
        {
            if (data == null || ip == null)
                return;

            data = data.Trim();
            string[] datagram = data.Split(',');
            if (("LAN" != datagram[0]))
                return;

            if (datagram.Length < 3)
                return;

            if (datagram[1] != null)
            {
                datagram[1] = datagram[1].Trim();
                datagram[1] = datagram[1].ToUpper();
            }

            if (datagram[2] != null)
            {
                datagram[2] = datagram[2].Trim();
                datagram[2] = datagram[2].ToUpper();
            }


            bool existsAlready = false;
            // Every child whose ipAddress matches is refreshed and its timeout reset to 2 seconds,
            // because the loop does not stop at the first match.
            foreach (Transform child in layout.transform)
            {
                UIHostItem ui = child.gameObject.GetComponent<UIHostItem>();
                if (ui.ipAddress == ip)
                {
                    ui.UpdateServerInfo(datagram[1], ip, datagram[2], this);
                    ui.timeoutLeft = 2;
                    existsAlready = true;
                }
            }

            if (!existsAlready)
            {
                GameObject newEntry = Instantiate(gameEntryServerPrefab, layout.transform);
                UIHostItem ui = newEntry.GetComponent<UIHostItem>();
                ui.UpdateServerInfo(datagram[1], ip, datagram[2], this);
                ui.timeoutLeft = 2;
            }

            MyResize();
        }

        private void MyResize()
        {
            // Height is children × (cell size + spacing) + spacing, with a floor of 10. For
            // example 3 children give 120, and none give 10.
            float linearHeight = layout.transform.childCount;
            linearHeight = linearHeight * (GetCellSize() + GetCellSpacing()) + GetCellSpacing();
            linearHeight = linearHeight < 10 ? 10 : linearHeight;

            // Set the actual size of the container
            RectTransform containerRT = containerBorder.GetComponent<RectTransform>();
            containerRT.sizeDelta = new Vector2(containerRT.sizeDelta.x, linearHeight);
        }

        public int GetCellSize() { return 40; }
        public int GetCellSpacing() { return 0; }

        /// <summary>
        /// Choosing the address that is already selected toggles it off. Any other choice replaces
        /// the previous selection, which is unhighlighted first.
        /// </summary>
        public void OnServerSelect(string ip, UIHostItem server)
        {
            if (selectedServer != null)
            {
                selectedServer.SetAsUnSelected();
            }

            if (selectedServer != null &&
                currentSelectedServerAddress == ip)
            {
                currentSelectedServerAddress = null;
                selectedServer = null;
                return;
            }

            currentSelectedServerAddress = ip;
            selectedServer = server;
            selectedServer.SetAsSelected();
        }

        public void Open()
        {
            currentSelectedServerAddress = null;
            selectedServer = null;
            gameObject.SetActive(true);

            // Clearing the children lets a later FixedUpdate add the placeholder back once the
            // destroys have finished.
            ClearAllItems();
        }

        public void Close()
        {
            gameObject.SetActive(false);

            ClearAllItems();
            currentSelectedServerAddress = null;
            selectedServer = null;
        }
    }
}
