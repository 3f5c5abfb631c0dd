/*
 * Extends Gun with a second set of life, team id, location, grid position, temporary position and
 * effect-grid buff array, chosen by a SubGunType argument. Simultor reads and writes the fields
 * declared here, and every other value goes to the inherited Gun fields of the same name, so one
 * object can carry two independent states. UpdatePos with Simultor places the gun on a 3x3 grid.
 * It compares the gun only with other guns in GameData.listGun that have the same simulator team
 * id, and moves it to the first free cell when its own cell is taken.
 */
using System.Collections.Generic;
using LitJson;

namespace GF.Battle
{
    public class ExGun : GF.Battle.Gun
    {
        /// <summary>
        /// These private fields hide the inherited ones of the same name; the base. prefix reaches
        /// the Gun copies.
        /// </summary>
        private int life = 0;
        private int teamId = 0;
        private int location = 0;

        private GridPos pos;
        private GridPos tmpPos;

        /// <summary>
        /// Eight-slot buff array for the Simultor state, separate from base.arrEffectGridBuff.
        /// </summary>
        public int[] arrEffectGridBuff = new int[8];

        public ExGun()
        {
        }
        public ExGun(JsonData jsonGun)
            : base(jsonGun)
        {
        }
        public ExGun(long id, int gunInfo)
            : base(id, gunInfo)
        {
        }


        public void SetLife(int lifeValue, SubGunType subGunType = SubGunType.None)
        {
            switch (subGunType)
            {
                case SubGunType.Simultor: life = lifeValue; break;
                default: base.life = lifeValue; break;
            }
        }
        public int GetLife(SubGunType subGunType = SubGunType.None)
        {
            switch (subGunType)
            {
                case SubGunType.Simultor: return life;
                default: return base.life;
            }
        }

        public void SetTeamId(SubGunType subGunType = SubGunType.None)
        {
            switch (subGunType)
            {
                // The simulator team id is always 99; any other type sets this simulator field to
                // 0, which makes UpdatePos(Simultor) return without doing anything.
                case SubGunType.Simultor: teamId = 99; break;
                default: teamId = 0; break;
            }
        }
        public int GetTeamId(SubGunType subGunType = SubGunType.None)
        {
            switch (subGunType)
            {
                case SubGunType.Simultor: return teamId;
                default: return base.teamId;
            }
        }


        public void SetLocation(int _location, SubGunType subGunType = SubGunType.None)
        {
            switch (subGunType)
            {
                case SubGunType.Simultor: location = _location; break;
                default: base.location = _location; break;
            }
        }
        public int Getlocation(SubGunType subGunType = SubGunType.None)
        {
            switch (subGunType)
            {
                case SubGunType.Simultor: return location;
                default: return base.location;
            }
        }


        public void SetPos(GridPos _pos, SubGunType subGunType = SubGunType.None)
        {
            switch (subGunType)
            {
                case SubGunType.Simultor: pos = _pos; break;
                default: base.pos = _pos; break;
            }
        }
        public GridPos GetPos(SubGunType subGunType = SubGunType.None)
        {
            switch (subGunType)
            {
                case SubGunType.Simultor: return pos;
                default: return base.pos;
            }
        }


        public void SetTmpPos(GridPos _tmpPos, SubGunType subGunType = SubGunType.None)
        {
            switch (subGunType)
            {
                case SubGunType.Simultor: tmpPos = _tmpPos; break;
                default: base.tmpPos = _tmpPos; break;
            }
        }
        public GridPos GetTmpPos(SubGunType subGunType = SubGunType.None)
        {
            switch (subGunType)
            {
                case SubGunType.Simultor: return tmpPos;
                default: return base.tmpPos;
            }
        }

        public void UpdatePos(SubGunType subGunType = SubGunType.None)
        {
            switch (subGunType)
            {
                case SubGunType.None:
                // None and any value without its own case fall through to the base placement.
                default: base.UpdatePos(); break;
                case SubGunType.Simultor:
                    // A simulator team id of 0 means the gun is not in the simulator, so its
                    // position is left alone.
                    if (teamId == 0) return;
                    // Gathers the other guns in the same simulator team; the cast assumes every
                    // entry in GameData.listGun is an ExGun and throws InvalidCastException
                    // otherwise.
                    List<GF.Battle.Gun> gunList = GameData.listGun.FindAll(g =>
                    {
                        return ((ExGun)g).GetTeamId(SubGunType.Simultor) == teamId
                        && g != this;
                    });
                    // A position id of 0 is treated as unplaced, and the gun goes to cell 1.
                    if (pos.ToId() == 0) pos = new GridPos(1, GridPos.GridType.grid3x3);
                    // If a teammate holds the same position, cells 1 to 9 are scanned for the
                    // first one that no teammate holds; with teammates on 1 and 2 and this gun on
                    // 1, it moves to 3. If all nine are taken, pos stays as it is.
                    if (gunList.Exists(g => ((ExGun)g).GetPos(SubGunType.Simultor) == pos))
                        for (int i = 1; i <= 9; i++)
                            if (!gunList.Exists(g => ((ExGun)g).GetPos(SubGunType.Simultor).ToId() == i))
                            {
                                pos = new GridPos(i, GridPos.GridType.grid3x3);
                                break;
                            }
                    // The temporary position is synced to the final position.
                    tmpPos = pos;
                    break;
            }
        }
        public int[] GetArrEffcetGridBuff(SubGunType subGunType)
        {
            switch (subGunType)
            {
                // Returns the array itself, so callers that change it change this gun's state.
                case SubGunType.Simultor: return arrEffectGridBuff;
                case SubGunType.None:
                default: return base.arrEffectGridBuff;
            }
        }
    }
}
