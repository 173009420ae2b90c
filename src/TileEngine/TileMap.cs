/*
 * Holds a 50 × 50 grid of cells, indexed as Rows[y].Columns[x], and turns each cell's TileID into
 * a height (TileID / 32) that neighbouring cells are compared by. Draw looks for cells holding
 * TileID 32 and fades the sprites on the square ring three cells away from each one. The
 * CalculateTransistion methods sum bit flags for the neighbours that share a given height,
 * returning -1 rather than 0 when none do. doAutoTransition turns those codes into shadow objects,
 * made from prefabs held by the Game1 singleton and placed on the corners of each height-1 cell.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TileEngine
{
	class TileMap
	{
		public int MapWidth = 50;
		public int MapHeight = 50;
		/// <summary>
		/// The outer list is indexed by y and each row's Columns by x, so the constructor must fill
		/// all rows before any cell is read.
		/// </summary>
		public List<MapRow> Rows = new List<MapRow>();

		public TileMap()
		{
			int TileID = 64;

			for (var y = 0; y < MapHeight; y++)
			{
				var mapRow = new MapRow();

				for (var x = 0; x < MapWidth; x++)
				{

					mapRow.Columns.Add(new MapCell(TileID));


				}

				Rows.Add(mapRow);
			}

			// Lowers one cell to height 1. In Draw this cell's 7 × 7 window covers rows and
			// columns 1 to 7, and its border at row or column 1 or 7 is faded.
			Rows[4].Columns[4].TileID = 32;

		}
		/// <summary>
		/// For each cell holding TileID 32, visits the 48 other cells of the 7 × 7 square around
		/// it. Each neighbour's sprite is renamed after its offset as "z j", and sprites on the
		/// outer ring get alpha 0.1 with their colour kept.
		/// </summary>
		public void Draw()
		{

			for (int y = 0; y < MapHeight; y++)
			{
				for (int x = 0; x < MapHeight; x++)
				{
					for (int z = -3; z < 4; z++)
					{
						for (int j = -3; j < 4; j++)
						{
							if (j != 0 || z != 0)
							{
								var yy = y + z;
								var xx = x + j;

								var actualTileRendering = getSpriteTile(yy, xx);

								// Off-map neighbours give null and are skipped, so a cell near the
								// edge only affects the part of its window that lies on the map.
								if (actualTileRendering != null   && getBaseTile(y, x) == 32)
								{
									actualTileRendering.gameObject.name = z + " " + j;

									// The outer ring is any offset of ±3 on either axis. For
									// example, (z, j) = (-3, 1) is faded, while (2, 2) is only
									// renamed.
									if ((j == -3 || j == 3) || (z == -3 || z == 3))
									{
										actualTileRendering.color = new Color(actualTileRendering.color.r, actualTileRendering.color.g, actualTileRendering.color.b, 0.1f);
									}
								}
							}
						}
					}
				}
			}
		}

		

		tk2dSprite getSpriteTile(int y, int x)
		{
			if (x < 0 || y < 0 || x >= MapWidth || y >= MapHeight)
				return null;

			return Rows[y].Columns[x].sp;
		}

		/// <summary>
		/// Off-map coordinates read as TileID 0, which is height 0, so the map edge counts as low
		/// ground in the transition checks.
		/// </summary>
		int getBaseTile(int y, int x)
		{
			if (x < 0 || y < 0 || x >= MapWidth || y >= MapHeight)
				return 0;

			return Rows[y].Columns[x].TileID;
		}

		/// <summary>
		/// Integer division groups IDs in steps of 32: 64 gives 2, 32 to 63 give 1, and 0 to 31
		/// give 0.
		/// </summary>
		int GetTileBaseHeight(int tileID)
		{
			{
				return tileID / 32;
			}
		}

		/// <summary>
		/// Adds 1 for x-1, 2 for y-1, 4 for x+1 and 8 for y+1 when that neighbour's height equals
		/// iHeight. For example, matching left and right neighbours give 5; no match gives -1
		/// instead of 0.
		/// </summary>
		int CalculateTransistionTileEdge(int y, int x, int iHeight)
		{
			int iBitFlag = 0;

			if (GetTileBaseHeight(getBaseTile(y, x - 1)) == iHeight) iBitFlag += 1;
			if (GetTileBaseHeight(getBaseTile(y - 1, x)) == iHeight) iBitFlag += 2;
			if (GetTileBaseHeight(getBaseTile(y, x + 1)) == iHeight) iBitFlag += 4;
			if (GetTileBaseHeight(getBaseTile(y + 1, x)) == iHeight) iBitFlag += 8;

			if (iBitFlag > 0) return iBitFlag;

			return -1;
		}

		/// <summary>
		/// Uses the same scheme for the diagonals: 1 is (y-1, x-1), 2 is (y-1, x+1), 4 is (y+1,
		/// x+1) and 8 is (y+1, x-1).
		/// </summary>
		int CalculateTransistionTileCorner(int y, int x, int iHeight)
		{
			int iBitFlag = 0;

			if (GetTileBaseHeight(getBaseTile(y - 1, x - 1)) == iHeight) iBitFlag += 1;
			if (GetTileBaseHeight(getBaseTile(y - 1, x + 1)) == iHeight) iBitFlag += 2;
			if (GetTileBaseHeight(getBaseTile(y + 1, x + 1)) == iHeight) iBitFlag += 4;
			if (GetTileBaseHeight(getBaseTile(y + 1, x - 1)) == iHeight) iBitFlag += 8;

			if (iBitFlag > 0) return iBitFlag;

			return -1;
		}

		/// <summary>
		/// Each quadrant check weighs two orthogonal cells as 1 and 2 and the diagonal between them
		/// as 4, so its code is 1 to 7 or -1. Here those cells are (y+1, x), (y, x+1) and (y+1,
		/// x+1).
		/// </summary>
		int CalculateTransistionTopRight(int y, int x, int iHeight)
		{
			int iBitFlag = 0;

			if (GetTileBaseHeight(getBaseTile(y + 1, x)) == iHeight) iBitFlag += 1;
			if (GetTileBaseHeight(getBaseTile(y, x + 1)) == iHeight) iBitFlag += 2;
			if (GetTileBaseHeight(getBaseTile(y + 1, x + 1)) == iHeight) iBitFlag += 4;

			if (iBitFlag > 0) return iBitFlag;

			return -1;
		}

		int CalculateTransistionTopLeft(int y, int x, int iHeight)
		{
			int iBitFlag = 0;

			if (GetTileBaseHeight(getBaseTile(y + 1, x)) == iHeight) iBitFlag += 1;
			if (GetTileBaseHeight(getBaseTile(y, x - 1)) == iHeight) iBitFlag += 2;
			if (GetTileBaseHeight(getBaseTile(y + 1, x - 1)) == iHeight) iBitFlag += 4;

			if (iBitFlag > 0) return iBitFlag;

			return -1;
		}

		int CalculateTransistionButtomRight(int y, int x, int iHeight)
		{
			int iBitFlag = 0;

			if (GetTileBaseHeight(getBaseTile(y - 1, x)) == iHeight) iBitFlag += 1;
			if (GetTileBaseHeight(getBaseTile(y, x + 1)) == iHeight) iBitFlag += 2;
			if (GetTileBaseHeight(getBaseTile(y - 1, x + 1)) == iHeight) iBitFlag += 4;

			if (iBitFlag > 0) return iBitFlag;

			return -1;
		}

		int CalculateTransistionButtomLeft(int y, int x, int iHeight)
		{
			int iBitFlag = 0;

			if (GetTileBaseHeight(getBaseTile(y - 1, x)) == iHeight) iBitFlag += 1;
			if (GetTileBaseHeight(getBaseTile(y, x - 1)) == iHeight) iBitFlag += 2;
			if (GetTileBaseHeight(getBaseTile(y - 1, x - 1)) == iHeight) iBitFlag += 4;

			if (iBitFlag > 0) return iBitFlag;

			return -1;
		}

		/// <summary>
		/// Places up to four shadows around every height-1 cell, one per corner, and picks each
		/// shadow's variant from that corner's quadrant code. The code is recomputed for every test
		/// but is the same each time, so at most one shadow is made per corner.
		/// </summary>
		void doAutoTransition()
		{
			int iTestHeight = 1;

			for (int i = 0; i < MapHeight; ++i)
			{
				for (int j = 0; j < MapHeight; ++j)
				{

					// j goes in as the row and i as the column, and the same holds below, where x
					// = j and y = i fill the (y, x) parameters. World X comes from i and world Y
					// from j at 1.5 units per cell, so cell i = 2, j = 3 has its bottom-left
					// corner at (3, 4.5).
					if (GetTileBaseHeight(getBaseTile(j, i)) == iTestHeight)
					{
						int x = j;
						int y = i;

						// Code -1 gives Visible(0), 1 or 5 gives 3, 2 or 6 gives 2, and 3 gives 1.
						// Codes 4 and 7 create no shadow. The other three corners repeat this
						// mapping.
						if (CalculateTransistionButtomLeft(x, y, iTestHeight) == -1)
						{
							GameObject sBL = Singleton<Game1>.Instance.sBL;

							GameObject shadow = Object.Instantiate(sBL, new Vector2(y * 1.5f, x * 1.5f), sBL.transform.rotation);
							shadow.GetComponent<ShadowOnOff>().Visible(0);
						}

						if (CalculateTransistionButtomLeft(x, y, iTestHeight) == 1
						    || CalculateTransistionButtomLeft(x, y, iTestHeight) == 5)
						{
							GameObject shadow = Object.Instantiate(Singleton<Game1>.Instance.sBL,
								new Vector2(y * 1.5f, x * 1.5f),
								Singleton<Game1>.Instance.sBL.transform.rotation);
							shadow.GetComponent<ShadowOnOff>().Visible(0 + 3);
						}

						if (CalculateTransistionButtomLeft(x, y, iTestHeight) == 6
						    || CalculateTransistionButtomLeft(x, y, iTestHeight) == 2)
						{
							GameObject shadow = Object.Instantiate(Singleton<Game1>.Instance.sBL,
								new Vector2(y * 1.5f, x * 1.5f),
								Singleton<Game1>.Instance.sBL.transform.rotation);
							shadow.GetComponent<ShadowOnOff>().Visible(0 + 2);
						}

						if (CalculateTransistionButtomLeft(x, y, iTestHeight) == 3)
						{
							GameObject shadow = Object.Instantiate(Singleton<Game1>.Instance.sBL,
								new Vector2(y * 1.5f, x * 1.5f),
								Singleton<Game1>.Instance.sBL.transform.rotation);
							shadow.GetComponent<ShadowOnOff>().Visible(0 + 1);
						}

						// Bottom-right shadows sit 1.5 units further along X and keep the prefab's
						// rotation, like bottom-left.
						if (CalculateTransistionButtomRight(x, y, iTestHeight) == -1)
						{
							GameObject sBR = Singleton<Game1>.Instance.sBR;

							GameObject shadow = Object.Instantiate(sBR,
								new Vector2(y * 1.5f + 1.5f, x * 1.5f),
								sBR.transform.rotation);
							shadow.GetComponent<ShadowOnOff>().Visible(0);
						}

						if (CalculateTransistionButtomRight(x, y, iTestHeight) == 1
						    || CalculateTransistionButtomRight(x, y, iTestHeight) == 5)
						{
							GameObject shadow = Object.Instantiate(Singleton<Game1>.Instance.sBR,
								new Vector2(y * 1.5f + 1.5f, x * 1.5f),
								Singleton<Game1>.Instance.sBR.transform.rotation);
							shadow.GetComponent<ShadowOnOff>().Visible(0 + 3);
						}

						if (CalculateTransistionButtomRight(x, y, iTestHeight) == 6
						    || CalculateTransistionButtomRight(x, y, iTestHeight) == 2)
						{
							GameObject shadow = Object.Instantiate(Singleton<Game1>.Instance.sBR,
								new Vector2(y * 1.5f + 1.5f, x * 1.5f),
								Singleton<Game1>.Instance.sBR.transform.rotation);
							shadow.GetComponent<ShadowOnOff>().Visible(0 + 2);
						}

						if (CalculateTransistionButtomRight(x, y, iTestHeight) == 3)
						{
							GameObject shadow = Object.Instantiate(Singleton<Game1>.Instance.sBR,
								new Vector2(y * 1.5f + 1.5f, x * 1.5f),
								Singleton<Game1>.Instance.sBR.transform.rotation);
							shadow.GetComponent<ShadowOnOff>().Visible(0 + 1);
						}


						// Top-right is offset by 1.5 on both axes and top-left only on Y. These
						// two use an identity rotation instead of the prefab's.
						if (CalculateTransistionTopRight(x, y, iTestHeight) == -1)
						{
							GameObject sTR = Singleton<Game1>.Instance.sTR;

							GameObject shadow = Object.Instantiate(sTR,
								new Vector2(y * 1.5f + 1.5f, x * 1.5f + 1.5f),
								Quaternion.identity);
							shadow.GetComponent<ShadowOnOff>().Visible(0);
						}

						if (CalculateTransistionTopRight(x, y, iTestHeight) == 1
						    || CalculateTransistionTopRight(x, y, iTestHeight) == 5)
						{
							GameObject shadow = Object.Instantiate(Singleton<Game1>.Instance.sTR,
								new Vector2(y * 1.5f + 1.5f, x * 1.5f + 1.5f),
								Quaternion.identity);
							shadow.GetComponent<ShadowOnOff>().Visible(0 + 3);
						}

						if (CalculateTransistionTopRight(x, y, iTestHeight) == 6
						    || CalculateTransistionTopRight(x, y, iTestHeight) == 2)
						{
							GameObject shadow = Object.Instantiate(Singleton<Game1>.Instance.sTR,
								new Vector2(y * 1.5f + 1.5f, x * 1.5f + 1.5f),
								Quaternion.identity);
							shadow.GetComponent<ShadowOnOff>().Visible(0 + 2);
						}

						if (CalculateTransistionTopRight(x, y, iTestHeight) == 3)
						{
							GameObject shadow = Object.Instantiate(Singleton<Game1>.Instance.sTR,
								new Vector2(y * 1.5f + 1.5f, x * 1.5f + 1.5f),
								Quaternion.identity);
							shadow.GetComponent<ShadowOnOff>().Visible(0 + 1);
						}

						if (CalculateTransistionTopLeft(x, y, iTestHeight) == -1)
						{
							GameObject sTL = Singleton<Game1>.Instance.sTL;

							GameObject shadow = Object.Instantiate(sTL,
								new Vector2(y * 1.5f, x * 1.5f + 1.5f),
								Quaternion.identity);
							shadow.GetComponent<ShadowOnOff>().Visible(0);
						}

						if (CalculateTransistionTopLeft(x, y, iTestHeight) == 1
						    || CalculateTransistionTopLeft(x, y, iTestHeight) == 5)
						{
							GameObject shadow = Object.Instantiate(Singleton<Game1>.Instance.sTL,
								new Vector2(y * 1.5f, x * 1.5f + 1.5f),
								Quaternion.identity);
							shadow.GetComponent<ShadowOnOff>().Visible(0 + 3);
						}

						if (CalculateTransistionTopLeft(x, y, iTestHeight) == 6
						    || CalculateTransistionTopLeft(x, y, iTestHeight) == 2)
						{
							GameObject shadow = Object.Instantiate(Singleton<Game1>.Instance.sTL,
								new Vector2(y * 1.5f, x * 1.5f + 1.5f),
								Quaternion.identity);
							shadow.GetComponent<ShadowOnOff>().Visible(0 + 2);
						}

						if (CalculateTransistionTopLeft(x, y, iTestHeight) == 3)
						{
							GameObject shadow = Object.Instantiate(Singleton<Game1>.Instance.sTL,
								new Vector2(y * 1.5f, x * 1.5f + 1.5f),
								Quaternion.identity);
							shadow.GetComponent<ShadowOnOff>().Visible(0 + 1);
						}
					}
				}
			}
		}
	}

}
