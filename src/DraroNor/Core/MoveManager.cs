/*
 * Loads a list of moves once from a key-value config resource and answers lookups by key sequence,
 * weapon and status. The only instance is created lazily by Singleton, whose private constructor
 * runs Init to fill the list; RetrieveMove only reads that list afterwards. Records are numbered
 * from 1 up to a stored count, and each record's fields sit under keys built from its number.
 */
namespace DraroNor.Core 
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using DraroNor.Common;

    public class MoveManager
    {
        public static readonly string MOVES_CONFIG_PATH = "Configs/Moves";
        public static readonly string KEY_MOVE_RECORD_COUNT = "move.record.count";
        /// <summary>
        /// The {0:D3} format pads the record number to three digits, so record 7 reads its code
        /// from "007.move.code".
        /// </summary>
        public static readonly string KEY_MOVE_CODE = "{0:D3}.move.code";
        public static readonly string KEY_MOVE_KEY_SEQUENCE = "{0:D3}.move.key.sequence";
        public static readonly string KEY_MOVE_PREFAB = "{0:D3}.move.prefab";
        public static readonly string KEY_MOVE_CHARACTER_WEAPON = "{0:D3}.move.character.weapon";
        public static readonly string KEY_MOVE_CHARACTER_STATUS = "{0:D3}.move.character.status";
        private static MoveManager instance;

        private List<Move> moves;

        private MoveManager()
        {
            this.Init();
        }

        private void Init()
        {
            moves = new List<Move>();

            // If the config, the count key or any records are missing, the list stays empty rather
            // than null, so lookups return null.
            Hashtable movesProperties = Util.LoadKeyValueConfig(MOVES_CONFIG_PATH);
            if (movesProperties == null)
                return;
            string recordCountString = (string)movesProperties[KEY_MOVE_RECORD_COUNT];
            if (recordCountString == null)
                return;
            int recordCount = int.Parse(recordCountString);
            if (recordCount == 0)
                return;

            for (int count = 1; count <= recordCount; count++)
            {
                // A missing or non-numeric code, weapon or status value makes int.Parse or
                // byte.Parse throw, which aborts Init and the constructor.
                Move move = new Move();
                move.code = int.Parse((string)movesProperties[string.Format(KEY_MOVE_CODE, count)]);
                move.keySequence = (string)movesProperties[string.Format(KEY_MOVE_KEY_SEQUENCE, count)];
                // The config holds a resource path, and the asset Resources.Load finds there is
                // kept on the move.
                move.prefab = Resources.Load((string)movesProperties[string.Format(KEY_MOVE_PREFAB, count)]);
                move.characterWeapon = byte.Parse((string)movesProperties[string.Format(KEY_MOVE_CHARACTER_WEAPON, count)]);
                move.characterStatus = byte.Parse((string)movesProperties[string.Format(KEY_MOVE_CHARACTER_STATUS, count)]);

                moves.Add(move);
            }
        }

        public Move RetrieveMove(byte characterWeapon, byte characterStatus, string keySequence)
        {
            if (moves == null || moves.Count == 0)
                return null;

            Move toReturn = null;
            // The scan follows config order and stops at the first match, so a later record with
            // the same sequence, weapon and status is never returned.
            foreach (Move move in moves)
            {
                if (move.keySequence.Equals(keySequence) 
                    && move.characterWeapon == characterWeapon 
                    && move.characterStatus == characterStatus)
                {
                    toReturn = move;
                    break;
                }
            }

            return toReturn;
        }

        public static MoveManager Singleton()
        {
            // The first call builds the manager and loads the config; later calls reuse it.
            if(instance == null)
                instance = new MoveManager();

            return instance;
        }
    }
}
