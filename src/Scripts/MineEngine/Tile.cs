/*
 * Models one cell of a mine grid that the player digs through layer by layer. Dig spends one
 * normal or extra turn per hit and adds the pick strength to a damage counter. CheckDestroy then
 * either swaps the crack texture or, once the counter reaches _amountOfDestruction, calls
 * NextLayer, which notifies the socket, advances CurrentDepth and hides the tile after its last
 * layer; DestroyTile does the same layer removal without the socket call. UpdateShadow recomputes
 * four corner shadow sets from a three-bit mask of neighbouring tiles built by the
 * CalculateTransistion methods. CanDig allows a hit only when none of the eight surrounding tiles
 * is at a shallower depth.
 */
using System;
using UnityEngine;

namespace Scripts.MineEngine
{
    /// <summary>
    /// Map and Index must be set before any digging or shadow update, since every neighbour lookup
    /// goes through _map.Tiles at Index.
    /// </summary>
    public class Tile : MonoBehaviour
    {
        public UITexture crackTexture;
        public UITexture noDigIcon;
        public UISprite tileSprite;
        /// <summary>
        /// UpdateShadow indexes each corner array from 0 to 3, so each array needs at least four
        /// entries.
        /// </summary>
        public GameObject[] shadowsTL;
        public GameObject[] shadowsTR;
        public GameObject[] shadowsBL;
        public GameObject[] shadowsBR;
        /// <summary>
        /// While this is set, Dig returns at once, so a tile holding a diamond cannot be hit;
        /// AddDiamonOnTIle sets it.
        /// </summary>
        public bool isDiamond;
        public int idTile;

        /// <summary>
        /// Damage a layer must take before it breaks; with the starting force of 1 that is three
        /// hits, but Dig overwrites the force from the selected pick.
        /// </summary>
        private int _amountOfDestruction = 3;
        private int _forceOfDestruction = 1;

        /// <summary>
        /// Angle 360 looks the same as no rotation, so the table gives four distinct orientations.
        /// </summary>
        private int[] _angleRotateTile = new[] { 90, 180, 270, 360 };
        private Map _map;
        /// <summary>
        /// Static, so every tile draws from the same generator.
        /// </summary>
        private static readonly System.Random _rnd = new System.Random();
        /// <summary>
        /// Number of layers; the tile is switched off once _currentDepth reaches this.
        /// </summary>
        private int _depth;
        private int _currentDepth;
        /// <summary>
        /// Damage accumulated on the current layer; it is reset to 0 whenever a layer is removed.
        /// </summary>
        private int _currentStateDestruction;
        /// <summary>
        /// Set once the last layer is gone; the shadow masks count neighbours differently for such
        /// a tile.
        /// </summary>
        public bool isNon;

        /// <summary>
        /// Every neighbour lookup reads x as the row and y as the column.
        /// </summary>
        public Vector2 Index { get; set; }

        public int Depth
        {
            get { return _depth; }
            set { _depth = value; }
        }

        public int CurrentDepth
        {
            get { return _currentDepth; }
            set { _currentDepth = value; }
        }

        public void RandomRotate()
        {
            // Next(4) returns 0 to 3, always a valid index into the angle table.
            var rnd = _rnd.Next(4);
            tileSprite.transform.localEulerAngles = new Vector3(0, 0, _angleRotateTile[rnd]);
        }

        public void Dig()
        {
            if (isDiamond)
            {
                return;
            }

            // Nothing happens when both turn counters are zero, not even the no-dig icon.
            if (PlayerStat.Instance.CountTurn > 0 || PlayerStat.Instance.CountTurnExtra > 0)
            {
                if (CanDig())
                {
                    
                    // The force is recomputed on each hit, so a pick change applies from the next
                    // hit; for example pick 2 with multiplier 2 adds 4 and breaks a fresh layer at
                    // once.
                    _forceOfDestruction = PlayerStat.Instance.SelectPick*BuffManager.Instance.forceMultiplierPick;
                    
                    _currentStateDestruction += _forceOfDestruction;

                    EffectManager.Instance.AddEffectHitTileMine(gameObject);

                    NGUITools.SetActive(crackTexture.gameObject, true);
                    // CheckDestroy may remove the layer and hide the crack again, which is why it
                    // runs after the crack is shown.
                    CheckDestroy();

                    // Normal turns are spent before extra ones, and each successful hit costs
                    // exactly one.
                    if (PlayerStat.Instance.CountTurn > 0)
                    {
                        PlayerStat.Instance.CountTurn--;
                        Singleton<CameraController>.Instance.CountCurrentTurn+=1;
                    }
                    else if (PlayerStat.Instance.CountTurnExtra > 0)
                    {
                        PlayerStat.Instance.CountTurnExtra--;
                        Singleton<CameraController>.Instance.CountCurrentTurn+=1;
                    }
                    // Checked after the decrement, so this fires when CountTurn has just dropped
                    // from 100 to 99; a hit paid with extra turns leaves CountTurn at 0 and never
                    // matches.
                    if (PlayerStat.Instance.CountTurn + 1 == 100)
                    {
                        SocketScript.Instance.HitTile();
                    }
                }
                else
                {
                    // The neighbour rule failed, so no turn is spent.
                    ShowNoDigIcon();
                }
            }
        }

        public void CheckDestroy()
        {
            if (_currentStateDestruction < _amountOfDestruction)
            {
                // Crack frame is damage times floor(10 / amount): with amount 3 the step is 3, so
                // damage 1 and 2 show frames 3 and 6, and texturesCrack needs at least seven
                // entries.
                crackTexture.mainTexture = MinesController.Instance.texturesCrack[_currentStateDestruction*Mathf.FloorToInt(10f/_amountOfDestruction)];
            }

            // Damage that overshoots, such as a force of 4 on a fresh layer, still removes only
            // one layer; the rest is discarded by the reset in NextLayer.
            if (_currentStateDestruction >= _amountOfDestruction)
            {
                EffectManager.Instance.AddEffectDestroyTileMine(gameObject);

                NGUITools.SetActive(crackTexture.gameObject, false);
                // SetEndMovesCount is decremented once for every broken layer, on the mine found
                // through MineId.
                MinesController.Instance.mines[MineId].SetEndMovesCount--;

                NextLayer();
            }
        }

        /// <summary>
        /// Removes one layer with the same effect, counter update and depth change as CheckDestroy
        /// followed by NextLayer, but it ignores the damage counter and does not tell the socket.
        /// </summary>
        public void DestroyTile()
        {
            EffectManager.Instance.AddEffectDestroyTileMine(gameObject);

            NGUITools.SetActive(crackTexture.gameObject, false);
            MinesController.Instance.mines[MineId].SetEndMovesCount--;

            _currentStateDestruction = 0;
            _currentDepth++;

            // Once the depth reaches Depth, both the graphic and the collider are switched off, so
            // the tile can no longer be clicked and dug.
            if (_currentDepth >= Depth)
            {
                tileSprite.enabled = false;
                gameObject.GetComponent<Collider>().enabled = false;
                isNon = true;
            }

            // Neighbour shadows depend on this tile's depth, so the map refreshes them after every
            // change.
            _map.UpdateShadow();
        }

        public void NextLayer()
        {
            // The socket is told before the depth changes.
            SocketScript.Instance.DestroyTileMine(this);

            _currentStateDestruction = 0;
            _currentDepth++;

            if (_currentDepth >= Depth)
            {
                tileSprite.enabled = false;
                gameObject.GetComponent<Collider>().enabled = false;
                isNon = true;
            }

            _map.UpdateShadow();
        }

        public int MineId
        {
            // Read from the MineController on the map's object, so Map must be set first.
            get { return _map.GetComponent<MineController>().idMine; }
        }

        public int TileId
        {
            get { return idTile; }
        }

        public Map Map
        {
            get { return _map; }
            set { _map = value; }
        }

        #region Animation

        private void ShowNoDigIcon()
        {
            // Skips when the icon is already showing, so repeated taps don't restart the
            // animation.
            if (!noDigIcon.gameObject.activeSelf)
            {
                noDigIcon.gameObject.SetActive(true);
                noDigIcon.transform.localScale = Vector3.one;
                iTween.ScaleFrom(noDigIcon.gameObject, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0.5f, "easetype", iTween.EaseType.spring));
                // After a one-second pause the icon shrinks back to zero, and iTween then calls
                // EndAnimation by name on this object, so that method must keep its name and stay
                // public.
                iTween.ScaleTo(noDigIcon.gameObject, iTween.Hash("scale", new Vector3(0, 0, 0), "delay", 1f, "time", 0.3f
                    , "easetype", iTween.EaseType.easeInOutExpo, "oncompletetarget", gameObject, "oncomplete", "EndAnimation"));
            }
        }

        public void EndAnimation()
        {
            // Deactivating the icon lets ShowNoDigIcon show it again on the next refused hit.
            noDigIcon.gameObject.SetActive(false);
        }

        #endregion
        #region Shadows

        public void DisabledObjects(GameObject[] objs)
        {
            foreach (var obj in objs)
                obj.SetActive(false);
        }

        /// <summary>
        /// A tile at depth 0 that still stands keeps its current shadows. Otherwise all four corner
        /// sets are cleared, and then at most one object per corner is switched on, chosen from
        /// that corner's mask.
        /// </summary>
        public void UpdateShadow()
        {
            if (_currentDepth > 0 || isNon)
            {
                DisabledObjects(shadowsTL);
                DisabledObjects(shadowsTR);
                DisabledObjects(shadowsBL);
                DisabledObjects(shadowsBR);

                // The same mapping holds for every corner: -1 or 4 lights object 0, 3 lights
                // object 1, 1 or 5 lights object 2, 2 or 6 lights object 3, and 7 leaves the set
                // off. For example, a side neighbour plus the diagonal gives 1 + 4 = 5 and lights
                // object 2.
                if (CalculateTransistionButtomLeft(_currentDepth) == 7)
                    DisabledObjects(shadowsBL);

                if (CalculateTransistionButtomLeft(_currentDepth) == -1
                    || CalculateTransistionButtomLeft(_currentDepth) == 4)
                {
                    shadowsBL[0].SetActive(true);
                }
                if (CalculateTransistionButtomLeft(_currentDepth) == 1
                    || CalculateTransistionButtomLeft(_currentDepth) == 5)
                    shadowsBL[2].SetActive(true);

                if (CalculateTransistionButtomLeft(_currentDepth) == 6 ||
                    CalculateTransistionButtomLeft(_currentDepth) == 2)
                    shadowsBL[3].SetActive(true);

                if (CalculateTransistionButtomLeft(_currentDepth) == 3)
                    shadowsBL[1].SetActive(true);

                if (CalculateTransistionButtomRight(_currentDepth) == 7)
                    DisabledObjects(shadowsBR);

                if (CalculateTransistionButtomRight(_currentDepth) == -1
                    || CalculateTransistionButtomRight(_currentDepth) == 4)
                    shadowsBR[0].SetActive(true);

                if (CalculateTransistionButtomRight(_currentDepth) == 1
                    || CalculateTransistionButtomRight(_currentDepth) == 5)
                    shadowsBR[2].SetActive(true);

                if (CalculateTransistionButtomRight(_currentDepth) == 6 ||
                    CalculateTransistionButtomRight(_currentDepth) == 2)
                    shadowsBR[3].SetActive(true);

                if (CalculateTransistionButtomRight(_currentDepth) == 3)
                    shadowsBR[1].SetActive(true);

                if (CalculateTransistionTopRight(_currentDepth) == 7)
                    DisabledObjects(shadowsTR);

                if (CalculateTransistionTopRight(_currentDepth) == -1
                    || CalculateTransistionTopRight(_currentDepth) == 4)
                    shadowsTR[0].SetActive(true);

                if (CalculateTransistionTopRight(_currentDepth) == 1
                    || CalculateTransistionTopRight(_currentDepth) == 5)
                    shadowsTR[2].SetActive(true);

                if (CalculateTransistionTopRight(_currentDepth) == 6 ||
                    CalculateTransistionTopRight(_currentDepth) == 2)
                    shadowsTR[3].SetActive(true);

                if (CalculateTransistionTopRight(_currentDepth) == 3)
                    shadowsTR[1].SetActive(true);

                if (CalculateTransistionTopLeft(_currentDepth) == 7)
                    DisabledObjects(shadowsTL);

                if (CalculateTransistionTopLeft(_currentDepth) == -1
                    || CalculateTransistionTopLeft(_currentDepth) == 4)
                {
                    shadowsTL[0].SetActive(true);
                }

                if (CalculateTransistionTopLeft(_currentDepth) == 1
                    || CalculateTransistionTopLeft(_currentDepth) == 5)
                    shadowsTL[2].SetActive(true);

                if (CalculateTransistionTopLeft(_currentDepth) == 6 ||
                    CalculateTransistionTopLeft(_currentDepth) == 2)
                    shadowsTL[3].SetActive(true);

                if (CalculateTransistionTopLeft(_currentDepth) == 3)
                    shadowsTL[1].SetActive(true);
            }
        }

        /// <summary>
        /// Builds a mask from three neighbours: the tile at column+1 adds 1, the one at row+1 adds
        /// 2, and the diagonal at both adds 4; a cell outside the grid adds nothing, and a total of
        /// 0 becomes -1. While this tile stands, a neighbour counts if its CurrentDepth is at least
        /// layer or it is gone; once this tile is cleared, only cleared neighbours count. Example:
        /// side neighbour at depth 2 with layer 1, row neighbour at depth 0 and still standing,
        /// diagonal outside the grid gives mask 1.
        /// </summary>
        private int CalculateTransistionTopRight(int layer)
        {
            var mask = 0;
            var row = (int)Index.x;
            var column = (int)Index.y;
            var columns = _map.Columns;
            var rows = _map.Rows;


            #region START
            if (column + 1 >= 0 && column + 1 < columns)
            {
                if (!isNon)
                {
                    if (_map.Tiles[row, column + 1].CurrentDepth == layer)
                        mask += 1;
                    else if (_map.Tiles[row, column + 1].CurrentDepth >= layer + 1)
                        mask += 1;
                    else if (_map.Tiles[row, column + 1].isNon)
                        mask += 1;

                }
                else
                {
                    if (_map.Tiles[row, column + 1].isNon)
                        mask += 1;
                }

            }

            if (row + 1 >= 0 && row + 1 < rows)
            {
                if (!isNon)
                {
                    if (_map.Tiles[row + 1, column].CurrentDepth == layer)
                        mask += 2;
                    else if (_map.Tiles[row + 1, column].CurrentDepth >= layer + 1)
                        mask += 2;
                    else if (_map.Tiles[row + 1, column].isNon)
                        mask += 2;
                }
                else
                {
                    if (_map.Tiles[row + 1, column].isNon)
                        mask += 2;
                }

            }

            if (row + 1 >= 0 && row + 1 < rows && column + 1 >= 0 && column + 1 < columns)
            {
                if (!isNon)
                {
                    if (_map.Tiles[row + 1, column + 1].CurrentDepth == layer)
                        mask += 4;
                    else if (_map.Tiles[row + 1, column + 1].CurrentDepth >= layer + 1)
                        mask += 4;
                    else if (_map.Tiles[row + 1, column + 1].isNon)
                        mask += 4;
                }
                else
                {
                    if (_map.Tiles[row + 1, column + 1].isNon)
                        mask += 4;
                }

            }

            #endregion

            if (mask > 0)
                return mask;

            return -1;
        }

        /// <summary>
        /// Follows the same rules as the top-right mask, but the row neighbour and the diagonal are
        /// taken at row-1 instead of row+1.
        /// </summary>
        private int CalculateTransistionTopLeft(int layer)
        {
            var mask = 0;
            var row = (int)Index.x;
            var column = (int)Index.y;
            var columns = _map.Columns;
            var rows = _map.Rows;


            #region START
            if (column + 1 >= 0 && column + 1 < columns)
            {
                if (!isNon)
                {
                    if (_map.Tiles[row, column + 1].CurrentDepth == layer)
                        mask += 1;
                    else if (_map.Tiles[row, column + 1].CurrentDepth >= layer + 1)
                        mask += 1;
                    else if (_map.Tiles[row, column + 1].isNon)
                        mask += 1;
                }
                else
                {
                    if (_map.Tiles[row, column + 1].isNon)
                        mask += 1;
                }

            }

            if (row - 1 >= 0 && row - 1 < rows)
            {
                if (!isNon)
                {
                    if (_map.Tiles[row - 1, column].CurrentDepth == layer)
                        mask += 2;
                    else if (_map.Tiles[row - 1, column].CurrentDepth >= layer + 1)
                        mask += 2;
                    else if (_map.Tiles[row - 1, column].isNon)
                        mask += 2;
                }
                else
                {
                    if (_map.Tiles[row - 1, column].isNon)
                        mask += 2;
                }

            }

            if (row - 1 >= 0 && row - 1 < rows && column + 1 >= 0 && column + 1 < columns)
            {
                if (!isNon)
                {
                    if (_map.Tiles[row - 1, column + 1].CurrentDepth == layer)
                        mask += 4;
                    else if (_map.Tiles[row - 1, column + 1].CurrentDepth >= layer + 1)
                        mask += 4;
                    else if (_map.Tiles[row - 1, column + 1].isNon)
                        mask += 4;
                }
                else
                {
                    if (_map.Tiles[row - 1, column + 1].isNon)
                        mask += 4;
                }
            }

            #endregion

            if (mask > 0)
                return mask;

            return -1;
        }

        /// <summary>
        /// Follows the same rules, with the side neighbour and the diagonal at column-1 and the row
        /// neighbour at row+1.
        /// </summary>
        private int CalculateTransistionButtomRight(int layer)
        {
            var mask = 0;
            var row = (int)Index.x;
            var column = (int)Index.y;
            var columns = _map.Columns;
            var rows = _map.Rows;

            #region START
            if (column - 1 >= 0 && column - 1 < columns)
            {
                if (!isNon)
                {
                    if (_map.Tiles[row, column - 1].CurrentDepth == layer)
                        mask += 1;
                    else if (_map.Tiles[row, column - 1].CurrentDepth >= layer + 1)
                        mask += 1;
                    else if (_map.Tiles[row, column - 1].isNon)
                        mask += 1;

                }
                else
                {
                    if (_map.Tiles[row, column - 1].isNon)
                        mask += 1;
                }

            }

            if (row + 1 >= 0 && row + 1 < rows)
            {
                if (!isNon)
                {
                    if (_map.Tiles[row + 1, column].CurrentDepth == layer)
                        mask += 2;
                    else if (_map.Tiles[row + 1, column].CurrentDepth >= layer + 1)
                        mask += 2;
                    else if (_map.Tiles[row + 1, column].isNon)
                        mask += 2;
                }
                else
                {
                    if (_map.Tiles[row + 1, column].isNon)
                        mask += 2;
                }

            }

            if (row + 1 >= 0 && row + 1 < rows && column - 1 >= 0 && column - 1 < columns)
            {
                if (!isNon)
                {
                    if (_map.Tiles[row + 1, column - 1].CurrentDepth == layer)
                        mask += 4;
                    else if (_map.Tiles[row + 1, column - 1].CurrentDepth >= layer + 1)
                        mask += 4;
                    else if (_map.Tiles[row + 1, column - 1].isNon)
                        mask += 4;
                }
                else
                {
                    if (_map.Tiles[row + 1, column - 1].isNon)
                        mask += 4;
                }

            }

            #endregion

            if (mask > 0)
                return mask;

            return -1;
        }

        /// <summary>
        /// Follows the same rules, with both offsets negative: column-1, row-1, and the diagonal at
        /// row-1, column-1.
        /// </summary>
        private int CalculateTransistionButtomLeft(int layer)
        {
            var mask = 0;
            var row = (int)Index.x;
            var column = (int)Index.y;
            var columns = _map.Columns;
            var rows = _map.Rows;


            #region START
            if (column - 1 >= 0 && column - 1 < columns)
            {
                if (!isNon)
                {
                    if (_map.Tiles[row, column - 1].CurrentDepth == layer)
                        mask += 1;
                    else if (_map.Tiles[row, column - 1].CurrentDepth >= layer + 1)
                        mask += 1;
                    else if (_map.Tiles[row, column - 1].isNon)
                        mask += 1;

                }
                else
                {
                    if (_map.Tiles[row, column - 1].isNon)
                        mask += 1;
                }

            }

            if (row - 1 >= 0 && row - 1 < rows)
            {
                if (!isNon)
                {
                    if (_map.Tiles[row - 1, column].CurrentDepth == layer)
                        mask += 2;
                    else if (_map.Tiles[row - 1, column].CurrentDepth >= layer + 1)
                        mask += 2;
                    else if (_map.Tiles[row - 1, column].isNon)
                        mask += 2;
                }
                else
                {
                    if (_map.Tiles[row - 1, column].isNon)
                        mask += 2;
                }

            }

            if (row - 1 >= 0 && row - 1 < rows && column - 1 >= 0 && column - 1 < columns)
            {
                if (!isNon)
                {
                    if (_map.Tiles[row - 1, column - 1].CurrentDepth == layer)
                        mask += 4;
                    else if (_map.Tiles[row - 1, column - 1].CurrentDepth >= layer + 1)
                        mask += 4;
                    else if (_map.Tiles[row - 1, column - 1].isNon)
                        mask += 4;
                }
                else
                {
                    if (_map.Tiles[row - 1, column - 1].isNon)
                        mask += 4;
                }

            }

            #endregion

            if (mask > 0)
                return mask;

            return -1;
        }


        /// <summary>
        /// Checks the eight surrounding cells: a cell outside the grid passes automatically, and
        /// one inside passes when its CurrentDepth is at least this tile's. Digging is allowed only
        /// if all eight pass, so no tile can be dug deeper than any neighbour currently lies.
        /// Example: a corner tile at (0,0) has five cells outside the grid and needs its three real
        /// neighbours at a depth of at least its own.
        /// </summary>
        bool CanDig()
        {
            int countCheck = 0;

            var row = (int)Index.x;
            var column = (int)Index.y;
            // Bounds are fixed at 4 by 4 here, while the shadow masks read them from _map.
            var columns = 4;
            var rows = 4;


            #region START
            if (row - 1 >= 0 && row - 1 < rows && column + 1 >= 0 && column + 1 < columns)
            {
                if (_map.Tiles[row - 1, column + 1].CurrentDepth >= _currentDepth)
                    countCheck++;
            }
            else
            {
                countCheck++;
            }

            if (column + 1 >= 0 && column + 1 < columns)
            {
                if (_map.Tiles[row, column + 1].CurrentDepth >= _currentDepth)
                    countCheck++;
            }
            else
            {
                countCheck++;
            }

            if (row + 1 >= 0 && row + 1 < rows && column + 1 >= 0 && column + 1 < columns)
            {
                if (_map.Tiles[row + 1, column + 1].CurrentDepth >= _currentDepth)
                    countCheck++;
            }
            else
            {
                countCheck++;
            }

            if (row + 1 >= 0 && row + 1 < rows)
            {
                if (_map.Tiles[row + 1, column].CurrentDepth >= _currentDepth)
                    countCheck++;
            }
            else
            {
                countCheck++;
            }

            if (row + 1 >= 0 && row + 1 < rows && column - 1 >= 0 && column - 1 < columns)
            {
                 if (_map.Tiles[row + 1, column - 1].CurrentDepth >= _currentDepth)
                     countCheck++;
            }
            else
            {
                countCheck++;
            }

            if (column - 1 >= 0 && column - 1 < columns)
            {
                if (_map.Tiles[row, column - 1].CurrentDepth >= _currentDepth)
                    countCheck++;
            }
            else
            {
                countCheck++;
            }

            if (row - 1 >= 0 && row - 1 < rows && column - 1 >= 0 && column - 1 < columns)
            {
                if (_map.Tiles[row - 1, column - 1].CurrentDepth >= _currentDepth)
                    countCheck++;
            }
            else
            {
                countCheck++;
            }

            if (row - 1 >= 0 && row - 1 < rows )
            {
                if (_map.Tiles[row - 1, column].CurrentDepth >= _currentDepth)
                    countCheck++;
            }
            else
            {
                countCheck++;
            }
            #endregion


            // True only when all eight checks passed.
            return countCheck == 8;
        }

        #endregion
    }
}
