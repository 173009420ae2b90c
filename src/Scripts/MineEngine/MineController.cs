/*
 * Drives one mine: ShowMine marks it as the shown mine and requests its data through SocketScript.
 * SetDataMap builds the tile grid from [id, depth] pairs, sets the remaining moves to the sum of
 * depths and shows the mine screen. SetEndMovesCount updates the labels, and at zero it starts
 * WaitExitMine. That coroutine either exits through MinesController or runs DestroyMine, which
 * plays the effect and camera shake and removes the object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using static InfiniteWorld.StaticData;

namespace Scripts.MineEngine
{
    public class MineController : MonoBehaviour
    {
        /// <summary>
        /// Remaining moves shown on the mine's text mesh; change it through SetEndMovesCount so the
        /// labels and the zero check stay in step.
        /// </summary>
        public int endCountMoves;
        public int moveCount;
        public int idMine;
        public GameObject tile;
        //particle system destroy
        public GameObject prefabDestroyEffect;
        public Map map;
        //Number of moves on the mine
        public tk2dTextMesh textMesh;

        public int df = 1;
        public int t = 15;

        // Update is called once per frame
        void Update()
        {

        }

        //Show Mine
        public void ShowMine()
        {
						MinesController.Instance.currentIdMineShow = idMine;
						MinesController.Instance.isShowWindowsMine = true;
            SocketScript.Instance.GetMine(idMine);
        }
        //Destroy titile
        public void DestroyTile(int idTile, int depth)
        {
            // Same id-to-cell mapping as Map.CreateTile.
            int y = idTile / map.Columns;
            int x = idTile - (y * map.Rows);
            if (map.Tiles[x, y] != null)
            {
                // Acts only when the requested depth is at or past the tile's current depth:
                // current 2 with depth 3 sets 3 and destroys, depth 1 is ignored.
                if (map.Tiles[x, y].CurrentDepth == depth || depth > map.Tiles[x, y].CurrentDepth)
                {
                    Debug.Log("dfashfkljhsladkjvhjsahdjkfhljsadhjlkvhsjakdhvjsadhjklfhjsaldfasd");
                    map.Tiles[x, y].CurrentDepth = depth;
                    map.Tiles[x, y].DestroyTile();
                }
            }
        }
        public void SetDataMap(List<object> tiles, int defaultDepth)
        {
            int totalDepth = 0;
            foreach (List<object> tile in tiles)
            {
                // Each entry holds the tile id at index 0 and the depth at index 1 as boxed longs;
                // unboxing a long straight to int throws InvalidCastException, hence the double
                // cast.
                int idTile = (int)(long)tile[0];
                int depthTile = (int)(long)tile[1];
                totalDepth += depthTile;
                map.CreateTile(MinesController.Instance.parentInstanceTiles, this.tile, idTile, depthTile, defaultDepth);
            }
            // Depths 2 and 3 give 5 moves, and the setter also updates the labels.
            SetEndMovesCount = totalDepth;
            Debug.Log(totalDepth);
            // Placeholders must come after the real tiles so they only fill empty cells and
            // UpdateShadow meets no null cell.
            CreateNonTiles();

            map.UpdateShadow();
            GUIManager.Instance.ShowScreenMine();
            ShowHideiTweenMenuSelectLevel.Instance.ShowPanelMoveMine();
        }
        public void CreateNonTiles()
        {
            for (int w = 0; w < map.Columns; w++)
            {
                for (int h = 0; h < map.Rows; h++)
                {
                    if (map.Tiles[w, h] == null)
                    {
                        map.CreateTileNone(MinesController.Instance.parentInstanceTiles, tile, w, h);
                    }
                    else {
                        continue;
                    }
                }
            }
        }
        /// <summary>
        /// Setting the value refreshes the mine's text, and also the window label when this mine is
        /// shown; reaching 0 starts the exit countdown.
        /// </summary>
        public int SetEndMovesCount
        {
            get
            {
                return endCountMoves;
            }
            set
            {
                endCountMoves = value;

                textMesh.text = endCountMoves.ToString();
                textMesh.Commit();
                if (IsShown)
								MinesController.Instance.endCountMovesLabel.text = endCountMoves.ToString();
                if (endCountMoves == 0)
                {
                    // Started by name so ExitMine can stop it with StopCoroutine("WaitExitMine").
                    StartCoroutine("WaitExitMine");
                }
            }
        }
        bool IsShown
        {
            // True only for the mine whose id is current in MinesController while the mine window
            // is open.
            get { return idMine == MinesController.Instance.currentIdMineShow && MinesController.Instance.isShowWindowsMine; }
        }
        public void SetMove(int moveCount)
        {
            this.moveCount = moveCount;
            SetEndMovesCount = moveCount;
        }
        IEnumerator WaitExitMine()
        {
            yield return new WaitForSeconds(3f);
            // The shown mine's exit starts DestroyMine (ExitMine below); a mine not shown just explodes.
            if (IsShown)
                MinesController.Instance.ExitMine();
            else
                StartCoroutine("DestroyMine");
        }
        /// <summary>
        /// Does nothing until the moves reach 0; then it stops the pending wait and destroys the
        /// mine straight away.
        /// </summary>
        public void ExitMine()
        {
            if (endCountMoves == 0)
            {
                StopCoroutine("WaitExitMine");
                StartCoroutine("DestroyMine");
            }
        }
        IEnumerator DestroyMine()
        {
            // Waits 0.8 seconds, then spawns the effect at the mine's local x and y with z -1.
            yield return new WaitForSeconds(0.8f);
            //particle system destroy
            GameObject effect = Instantiate(prefabDestroyEffect, new Vector3(transform.localPosition.x, transform.localPosition.y, -1f), Quaternion.identity);
            //ТЗ #21022 Событие: взрыв мины в шахте
            iTweenEvent.GetEvent(Singleton<CameraController>.Instance.gameObject, "Shake").Play();
            effect.SetActive(true);
            // Destroying the mine object also ends any coroutine it still runs.
            Destroy(gameObject);
        }
    }
}
