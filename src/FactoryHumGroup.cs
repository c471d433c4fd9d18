/*
 * Synchronizes the statuses of up to three FactoryHum objects as one comma-separated string, such
 * as "1,3,0", held in a SyncVar. A hum's request rebuilds the string from its new status and the
 * others' current ones, and the hook parses it and pushes each part to its hum through SetStatus.
 * The property setter, OnSerialize and OnDeserialize carry the string over UNet with one dirty
 * bit. About 3 seconds after starting, the object attaches itself to the scene's CrashFactory.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using UnityEngine.Networking;
using DraroNor.Core;

public class FactoryHumGroup : NetworkBehaviour
{
    [SyncVar(hook = "OnHumStatusChanged")]
    private string humStatusStr;

    public override void OnStartServer()
    {
        base.OnStartServer();
        // The server starts with all three hums at status 0.
        NetworkhumStatusStr = GetHumStr(0, 0, 0);
    }

    string GetHumStr(byte hs1, byte hs2, byte hs3)
    {
        return hs1 + "," + hs2 + "," + hs3;
    }

    void OnHumStatusChanged(string s)
    {
        NetworkhumStatusStr = s;
        string[] ss = humStatusStr.Split(new char[] { ',' });
        // Fewer than three comma-separated parts, or a part that is not a byte, makes this throw.
        byte s1 = byte.Parse(ss[0]);
        byte s2 = byte.Parse(ss[1]);
        byte s3 = byte.Parse(ss[2]);
        if (hum1 != null)
        {
            hum1.SetStatus(s1);
        }
        if (hum2 != null)
        {
            hum2.SetStatus(s2);
        }
        if (hum3 != null)
        {
            hum3.SetStatus(s3);
        }
    }

    /// <summary>
    /// Example: hum2 asks for 3 while hum1 is at 1 and hum3 is null, which gives "1,3,0". A hum
    /// that matches none of the three is ignored.
    /// </summary>
    public void OnHumWantsChangeStatus(FactoryHum hum, byte s)
    {
        if (hum1 == hum)
        {
            byte a = s;
            byte b = (byte) (hum2 == null ? 0 : hum2.GetStatus());
            byte c = (byte) (hum3 == null ? 0 : hum3.GetStatus());
            NetworkhumStatusStr = GetHumStr(a, b, c);
            return;
        }
        else if (hum2 == hum)
        {
            byte a = (byte) (hum1 == null ? 0 : hum1.GetStatus());
            byte b = s;
            byte c = (byte)(hum3 == null ? 0 : hum3.GetStatus());
            NetworkhumStatusStr = GetHumStr(a, b, c);
        }
        else if (hum3 == hum)
        {
            byte a = (byte) (hum1 == null ? 0 : hum1.GetStatus());
            byte b = (byte) (hum2 == null ? 0 : hum2.GetStatus());
            byte c = s;
            NetworkhumStatusStr = GetHumStr(a, b, c);
        }
    }

    public override void OnStartClient()
    {
        base.OnStartClient();
        delay_move_parent_tc = 0;
        // OnDeserialize stores the initial state without the hook, so it is applied to the hums
        // here.
        OnHumStatusChanged(humStatusStr);
    }

    public FactoryHum hum1;

    public FactoryHum hum2;

    public FactoryHum hum3;

    private float delay_move_parent_tc;

    // Update is called once per physic timer
    void FixedUpdate()
    {
        // Counts up until 3 seconds have passed; setting it to -1 then stops the check.
        if (delay_move_parent_tc >= 0)
        {
            delay_move_parent_tc += Time.fixedDeltaTime;
            if (delay_move_parent_tc >= 3.0f)
            {
                GameScene gameScene = GameScene.GetGameSceneSingleton();
                if (gameScene != null && gameScene.gameManager != null)
                {
                    SceneModuleManager moduleManager = gameScene.gameManager.GetCurrentSceneModuleManager();
                    if(moduleManager != null && moduleManager.crashDealer != null && moduleManager.crashDealer is CrashFactory)
                    {
                        CrashFactory cF = (CrashFactory) moduleManager.crashDealer;
                        cF.fgroup = this;
                        // Reparents the group under the CrashFactory after handing it a reference
                        // to this group.
                        this.transform.parent = cF.gameObject.transform;
                    }
                }
                delay_move_parent_tc = -1.0f;
            }
        }
    }

    public string NetworkhumStatusStr
    {
        get { return humStatusStr; }
        [param: In]
        set
        {
            // On a host, the hook is called directly here. The guard makes the hook's own
            // assignment back to this property skip a second call.
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                OnHumStatusChanged(value);
                base.syncVarHookGuard = false;
            }
            // Stores the value and marks dirty bit 1 for the next OnSerialize.
            base.SetSyncVar<string>(value, ref humStatusStr, 1u);
        }
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        if (forceAll)
        {
            writer.Write(humStatusStr);
            return true;
        }
        bool wroteDirtyBits = false;
        // Non-forced updates write the dirty mask first, then the string only if bit 1 is set;
        // OnDeserialize reads them back in the same order.
        if ((base.syncVarDirtyBits & 1u) != 0u)
        {
            if (!wroteDirtyBits)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                wroteDirtyBits = true;
            }
            writer.Write(humStatusStr);
        }
        if (!wroteDirtyBits)
        {
            writer.WritePackedUInt32(base.syncVarDirtyBits);
        }
        return wroteDirtyBits;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            humStatusStr = reader.ReadString();
            return;
        }
        int dirtyBits = (int)reader.ReadPackedUInt32();
        if ((dirtyBits & 1) != 0)
        {
            // Later updates pass through the hook, which stores the string and updates the hums.
            OnHumStatusChanged(reader.ReadString());
        }
    }
}
