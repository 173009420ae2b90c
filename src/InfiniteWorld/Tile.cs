/*
 * Models one diggable cell of a chunked map. It holds the cell's tile type, current layer index
 * and accumulated damage, and it owns batched sprites for the tile, a crack overlay, an optional
 * object on the tile and four corner shadows, all registered in its Map's sprite lists. Draw
 * creates the tile sprite once and refreshes it afterwards. Dig is the tap entry point: it spends
 * a consumable through SocketScript, sends damage to an object on the tile, or damages the tile
 * itself once CanDig finds all eight neighbours open. When damage reaches AmountOfDestruction,
 * CheckDestroy reports the tile and NextLayer reads the next type from the map's TileData, or
 * turns the tile into lava after the last layer. Neighbour checks cross into adjacent maps through
 * TempMapStorage, and UpdateShadow turns corner masks into shadow sprites, so Draw must run before
 * Dig, NextLayer or UpdateShadow.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace InfiniteWorld
{
    /// <summary>
    /// Representation of a tile
    /// </summary>
    public class Tile
    {
        /// <summary>
        /// Shared by every tile; Draw uses it to pick one of four rotation slots. System.Random is
        /// written out in full because UnityEngine also defines a Random class, which
        /// AddObjectOnTile uses instead.
        /// </summary>
        private static readonly System.Random _rnd = new System.Random();

        /// <summary>
        /// Byte values group types by layer in tens: the tens digit matches the L number in the
        /// name and the units digit is one less than the T number, so L2_T3 is 22. NextLayer
        /// rebuilds a type from two numbers using exactly this layout. CanDig compares the raw byte
        /// with 0 and 1 to recognise L0_LAVA and L0_None, and the mask methods compare with 0 for
        /// L0_LAVA, so those two values must not move.
        /// </summary>
        public enum TileType : byte
        {
            L0_LAVA = 0,
            /// <summary>
            /// Takes the value 1 implicitly, directly after L0_LAVA, which is what the byte
            /// comparisons with 1 in CanDig rely on.
            /// </summary>
            L0_None,
            /// <summary>
            /// Layer 1 starts at 10, leaving 2 to 9 unused, so a byte in that gap has no named
            /// member and maps to the lava sprite.
            /// </summary>
            L1_T1 = 10,
            L1_T2 = 11,
            L1_T3 = 12,
            L1_T4 = 13,
            L2_T1 = 20,
            L2_T2 = 21,
            L2_T3 = 22,
            L3_T1 = 30,
            L3_T2 = 31,
            L3_T3 = 32,
            L3_T4 = 33,
            L4_T1 = 40,
            L4_T2 = 41
        }

        /// <summary>
        /// When set, every Dig call that gets past the lava and consumable checks also calls
        /// OnClickWorm on its Worm component, in addition to any digging that follows.
        /// </summary>
        public GameObject wormObject;

        /// <summary>
        /// Object code for this tile: 1 to 4 make DrawObject place the object with that id, 0 means
        /// no object, and 100 makes Draw destroy the object already present. Reset to 0 whenever
        /// the object's sprite ends up empty after being hit or destroyed.
        /// </summary>
        public byte TypeObjectDetails;

        /// <summary>
        /// While non-null the tile itself takes no damage: Dig sends the force to this object
        /// instead, and the tile advances a layer when the object's sprite becomes empty.
        /// </summary>
        private ObjectOnTile _currentObjectOnTile = null;

        /// <summary>
        /// The map that holds this tile. It owns the sprite lists and batchers this tile adds to,
        /// and its Tiles array and WorldQuadrant drive every neighbour lookup below.
        /// </summary>
        private Map _map = null;

        /// <summary>
        /// Damage accumulated on the current layer, compared with AmountOfDestruction; reset to 0
        /// whenever NextLayer or NextLayer2 load a new layer.
        /// </summary>
        private int _currentStateDestruction = 0;

        /// <summary>
        /// Starts at 0 and grows by one per dug layer. Neighbouring tiles compare their own value
        /// with this one in CanDig and in the corner mask methods.
        /// </summary>
        private int _currentLayerIndex = 0;

        /// <summary>
        /// World-space center of the tile sprite after its rotation, set by Draw. Objects, the
        /// crack overlay and destroy effects are placed at this point.
        /// </summary>
        private Vector3 _centerSprite;

        /// <summary>
        /// World-space bottom-left corner of the tile before any rotation, set once by Draw; every
        /// shadow sprite is positioned by fixed offsets from this point.
        /// </summary>
        private Vector3 _buttomLeftSprite;

        /// <summary>
        /// Gets or sets the position of this tile, relative to world origin
        /// </summary>
        public Vector2 Position { get; set; }

        /// <summary>
        /// Gets or sets the index of this tile in its containing array
        /// </summary>
        public Vector2 Index { get; set; }

        /// <summary>
        /// Crack overlay, created by the first Dig that damages the tile and reused for every later
        /// layer, with only its sprite id and visibility changing. CheckDestroy reads its position,
        /// so it must exist before that call.
        /// </summary>
        private tk2dBatchedSprite _spriteCrack = null;

        /// <summary>
        /// Created lazily by Draw. Dig, NextLayer and NextLayer2 dereference it without a null
        /// check, so Draw has to run first.
        /// </summary>
        public tk2dBatchedSprite _spriteTile = null;

        private tk2dBatchedSprite _spriteObject = null;

        /// <summary>
        /// Gets or sets the type of the tile
        /// </summary>
        public Tile.TileType Type { get; set; }

        /// <summary>
        /// Gets or sets the amount of destruction needed to dig the tile
        /// </summary>
        public byte AmountOfDestruction { get; set; }

        /// <summary>
        /// Gets or sets the containing chank for this tile
        /// </summary>
        public Map Chank
        {
            // Same field the constructor sets, so reassigning Chank moves every later sprite
            // registration and neighbour lookup to the new map.
            get { return _map; }
            set { _map = value; }
        }

        /// <summary>
        /// Half a tile in world units on x and y, which is the offset from the bottom-left corner
        /// to the center; TileSize is in pixels and is divided by PixelsPreMeter first. For a
        /// 64-pixel tile at 32 pixels per meter this is (1, 1, 0).
        /// </summary>
        private Vector3 _aroundRotatePoint = new Vector3(StaticData.TileSize / (float)StaticData.PixelsPreMeter / 2, StaticData.TileSize / (float)StaticData.PixelsPreMeter / 2, 0);

        /// <summary>
        /// Candidate z angles for the tile sprite; 360 looks the same as 0, so the four entries
        /// give the four quarter-turns.
        /// </summary>
        private int[] _angleRotateTile = new int[] { 90, 180, 270, 360 };

        /// <summary>
        /// Set by the Dig branch that creates the crack. Once true, later digs take the branch that
        /// only updates the existing crack sprite instead of creating another.
        /// </summary>
        private bool _showCrack = false;

        public tk2dTextMesh debugText;

        /// <summary>
        /// One of four corner shadow sprites, top-right, top-left, bottom-right and bottom-left.
        /// UpdateShadow creates all four together the first time it runs past its layer check.
        /// </summary>
        public tk2dBatchedSprite _spriteShadowTR;

        public tk2dBatchedSprite _spriteShadowTL;

        public tk2dBatchedSprite _spriteShadowBR;

        public tk2dBatchedSprite _spriteShadowBL;

        public bool noDigIcon;

        public bool updateTileData;

        /// <summary>
        /// Index and Position are not set here. Draw reads both, so they stay at (0, 0) unless they
        /// are assigned before the first Draw.
        /// </summary>
        public Tile(Tile.TileType type, Map map)
        {
            this.Type = type;
            this._map = map;
        }

        /// <summary>
        /// Грузим спрайты и двигаем их на позиции
        /// </summary>
        public void Draw()
        {
            // Drawn on every call but only used when the sprite is first created, so a tile keeps
            // its first random rotation across later redraws.
            int posAngles = _rnd.Next(4);

            // First call only: creates the sprite, registers it with the map and picks a rotation.
            // Later calls just refresh the alpha, the lava rotation, the matrix and the object.
            if (this._spriteTile == null)
            {
                this._spriteTile = new tk2dBatchedSprite();
                // Named after the integer grid index, for example "3_2" for Index (3, 2); the
                // crack, object and shadow sprites use the same naming.
                this._spriteTile.name = (int)Index.x + "_" + (int)Index.y;
                this._spriteTile.spriteCollection = StaticData.CollectionData;
                this._spriteTile.spriteId = StaticData.CollectionData.GetSpriteIdByName(TileTypeToSpriteName(Type));
                // Position is in pixels, so dividing by PixelsPreMeter gives world units; this
                // starting point is the unrotated bottom-left corner.
                this._spriteTile.position = new Vector3(Position.x / StaticData.PixelsPreMeter, Position.y / StaticData.PixelsPreMeter, 0);

                // Added only inside this block, which runs while _spriteTile is null, so the map's
                // list never receives the same tile sprite twice.
                _map.spritesTile.Add(_spriteTile);

                // Stored before the rotation below moves the sprite's position, so the shadows
                // keep the true corner of the cell.
                _buttomLeftSprite = new Vector3(Position.x / StaticData.PixelsPreMeter, Position.y / StaticData.PixelsPreMeter, 0);

                // These three steps rotate about the tile's center rather than its corner: move to
                // the center using the current rotation, set the new angle, then step back by the
                // half-size turned by the new angle. Without them the sprite would swing out of
                // its cell around its bottom-left point.
                _spriteTile.position = _spriteTile.position + _spriteTile.rotation * _aroundRotatePoint;
                _spriteTile.rotation.eulerAngles = new Vector3(0f, 0f, _angleRotateTile[posAngles]);
                _spriteTile.position = _spriteTile.position - _spriteTile.rotation * _aroundRotatePoint;

                // The center is the same point before and after the turn, so anything placed here
                // sits in the middle of the cell whichever angle was chosen.
                _centerSprite = _spriteTile.position + _spriteTile.rotation * _aroundRotatePoint;
            }

            // Lava and None share one sprite name and are drawn almost fully transparent. Any
            // other type is set fully opaque, which undoes the fade if Type is later changed away
            // from lava and Draw runs again.
            if (Type == Tile.TileType.L0_LAVA || Type == Tile.TileType.L0_None)
            {
                this._spriteTile.color.a = 0.01f;
            }
            else
            {
                this._spriteTile.color.a = 1f;
            }

                        
            // Lava and None tiles are turned back to angle 0 around the same center, so a tile
            // drawn as lava loses its random rotation. _centerSprite is recomputed but lands on
            // the same point.
            if (Type == Tile.TileType.L0_LAVA || Type == Tile.TileType.L0_None)
            {
                this._spriteTile.position = _spriteTile.position + _spriteTile.rotation * _aroundRotatePoint;
                this._spriteTile.rotation.eulerAngles = new Vector3(0f, 0f, 0);
                this._spriteTile.position = _spriteTile.position - _spriteTile.rotation * _aroundRotatePoint;

                _centerSprite = _spriteTile.position + _spriteTile.rotation * _aroundRotatePoint;
            }

            // Rebuilds the sprite's transform matrix from position and rotation. The rotation
            // steps above only change fields, so they take effect through this call.
            _spriteTile.relativeMatrix.SetTRS(_spriteTile.position, _spriteTile.rotation, Vector3.one);

            // A nonzero code with no object present goes to DrawObject. Code 100 with an object
            // present instead destroys it; the object is dropped only if DestroyObject leaves its
            // sprite empty, and DrawDetail runs either way.
            if (TypeObjectDetails != 0 && this._currentObjectOnTile == null)
            {
                DrawObject();
            }
            else if (TypeObjectDetails == 100 && this._currentObjectOnTile != null)
            {
                // An object whose sprite is already empty is left untouched, and DrawDetail is not
                // called for it.
                if (this._currentObjectOnTile.sprite.type != tk2dBatchedSprite.Type.EmptyGameObject)
                {
                    this._currentObjectOnTile.DestroyObject();

                    if (this._currentObjectOnTile.sprite.type == tk2dBatchedSprite.Type.EmptyGameObject)
                    {
                        if (GUIManager.testVersion)
                            Debug.Log("empty trees on destroy 0 level");
                        this._currentObjectOnTile = null;
                        this.TypeObjectDetails = 0;
                    }

                    this._map.DrawDetail();
                }
            }
        }

        /// <summary>
        /// Refreshes AmountOfDestruction and the tile sprite for the current Type without changing
        /// the layer, for example after Type has been assigned directly through its setter.
        /// </summary>
        public void UpdateType()
        {
            int idlayer = _currentLayerIndex;

            // Layer index 0 has no list of its own in this lookup and reads the list for layer 1
            // instead.
            if (idlayer == 0)
                idlayer++;

            // The first entry whose typeTile matches wins; if none matches, AmountOfDestruction
            // keeps its previous value.
            foreach (ConfigObject.ObjectTileConfig item in Singleton<ConfigObject>.Instance.ListTilesConfig[idlayer])
            {
                if (item.typeTile == Type)
                {
                    AmountOfDestruction = item.amountOfDestruction;
                    break;
                }
            }
            
            // Before the first Draw there is no sprite yet; Draw picks the sprite from Type when
            // it creates it, so nothing is lost by skipping.
            if (_spriteTile != null)
            {
                this._spriteTile.spriteId = StaticData.CollectionData.GetSpriteIdByName(TileTypeToSpriteName(Type));
                // Draw here only refreshes alpha, lava rotation, matrix and object, since the
                // sprite already exists.
                Draw();
            }
        }

        /// <summary>
        /// Places the object named by TypeObjectDetails. It needs _centerSprite from Draw, because
        /// the object is put there; Draw calls it only after computing the center.
        /// </summary>
        public void DrawObject()
        {
            // Codes 1 to 4 each place the object with the same id. Any other nonzero code, such as
            // 100, places nothing but still calls DrawDetail.
            if (TypeObjectDetails != 0)
            {
                if (TypeObjectDetails == 1)
                {
                    AddObjectOnTile(1, true);
                }

                if (TypeObjectDetails == 2)
                {
                    AddObjectOnTile(2, true);
                }

                if (TypeObjectDetails == 3)
                {
                    AddObjectOnTile(3, true);
                }

                if (TypeObjectDetails == 4)
                {
                    AddObjectOnTile(4, true);
                }

                // Runs once for any nonzero code, after the object, if any, has been registered
                // with the map.
                this._map.DrawDetail();
            }
        }

        /// <summary>
        /// Builds an ObjectOnTile with its state sprite ids taken from the detail config for
        /// idObject, sets it to state 0 at the tile center and registers its sprite with the map. A
        /// previous object in _currentObjectOnTile is only replaced in the field; its sprite stays
        /// in the map's list.
        /// </summary>
        public void AddObjectOnTile(byte idObject, bool randomRotate)
        {
            _currentObjectOnTile = new ObjectOnTile(idObject);
            // idSpriteSate and the sprite collection are both assigned before SetState(0) runs on
            // the object.
            _currentObjectOnTile.idSpriteSate = Singleton<ConfigObject>.Instance.ListDetailOnTilesConfig[idObject].idSpriteSate;
            this._currentObjectOnTile.sprite = new tk2dBatchedSprite();
            this._currentObjectOnTile.sprite.name = (int)Index.x + "_" + (int)Index.y;
            this._currentObjectOnTile.sprite.spriteCollection = StaticData.CollectionData;
            this._currentObjectOnTile.SetState(0);
            // Placed at the rotated tile center, so the object sits in the middle of the cell
            // regardless of the tile's random angle.
            this._currentObjectOnTile.sprite.position = new Vector3(_centerSprite.x, _centerSprite.y, 0);
            this._currentObjectOnTile.positonCenter = new Vector2(_centerSprite.x, _centerSprite.y);
            // The sprite is registered once per call, so calling this twice for one tile leaves
            // two object sprites in the map's list.
            _map.spritesObjectOnTile.Add(_currentObjectOnTile.sprite);

            if (randomRotate)
            {
                // Range(int, int) excludes its upper bound, so the angle is a whole number from 0
                // to 359 degrees.
                this._currentObjectOnTile.sprite.rotation.eulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(0, 360));               
            }

            // Commits position and rotation to the matrix; without it the random angle above would
            // not apply.
            this._currentObjectOnTile.sprite.relativeMatrix.SetTRS(_currentObjectOnTile.sprite.position, _currentObjectOnTile.sprite.rotation, Vector3.one);
        }

        /// <summary>
        /// Advances the tile after its current layer is destroyed, called from CheckDestroy and
        /// when an object on the tile is dug away. While the new index is at most LayersInATile the
        /// next type comes from the map's TileData; past that the tile becomes lava and the game's
        /// shadows are updated.
        /// </summary>
        public void NextLayer()
        {
            this._currentLayerIndex++;

            // Inclusive bound: with LayersInATile of 3, indexes 1, 2 and 3 load a new type and
            // index 4 turns the tile to lava.
            if (this._currentLayerIndex <= StaticData.LayersInATile)
            {
                this._currentStateDestruction = 0;

                // Multiplying by 10 and dividing by 10 leaves the float as it was before
                // truncation, so absX and absY are just the integer grid index.
                int absX = (int)(Index.x * 10 / 10); 
                int absY = (int)(Index.y * 10 / 10);

                // Row-major id with 10 tiles per row: Index (3, 2) gives 3 + 10 * 2 = 23.
                int idTile = absX + 10 * absY;
                // Each TileData entry must be a List<object>; the cast throws at run time
                // otherwise.
                List<object> tileArray = (List<object>)_map.TileData[idTile];

                // Only in the test build; logs the entry's element count.
                if (GUIManager.testVersion)
                    Debug.Log("size: " + tileArray.Count + "; " + tileArray.ToString());

                // Elements 3 and 4 must be boxed long values, since unboxing needs the exact type.
                // They act as tens and units, minus one: 2 and 2 give 22 - 1 = 21, which is L2_T2.
                long type = (long)tileArray[3] * 10 + (long)tileArray[4];
                type--;

                // The byte cast keeps only the low eight bits, and a value with no matching member
                // is still stored; TileTypeToSpriteName then falls back to the lava sprite.
                this.Type = (TileType)((byte)type);

                // Unlike UpdateType, the config list is chosen by the new index as it stands;
                // index 0 cannot occur here after the increment.
                foreach (ConfigObject.ObjectTileConfig item in Singleton<ConfigObject>.Instance.ListTilesConfig[_currentLayerIndex])
                {
                    if (item.typeTile == Type)
                    {
                        AmountOfDestruction = item.amountOfDestruction;
                        break;
                    }
                }
                
                // The sprite id is set before Draw, which refreshes alpha, rotation and matrix,
                // and RebuildBatch then makes the map pick up the change.
                this._spriteTile.spriteId = StaticData.CollectionData.GetSpriteIdByName(TileTypeToSpriteName(Type));

                this.Draw();

                _map.RebuildBatch();
            }
            else
            {
                // Past the last layer the tile becomes lava with the lava sprite, and the batch is
                // rebuilt.
                Type = TileType.L0_LAVA;
                this._spriteTile.spriteId = StaticData.CollectionData.GetSpriteIdByName(TileTypeToSpriteName(Type));
                _map.RebuildBatch();

                // Shadows across the game are refreshed only on this lava path; the branch above
                // does not call UpdateShadow.
                Singleton<SampleInfiniteWorldGame>.Instance.UpdateShadow();
                return;
            }
        }

        /// <summary>
        /// Same layer advance as NextLayer, used by DigLayer, with two differences: the bound is
        /// exclusive, so with LayersInATile of 3 the tile turns to lava on reaching index 3, and
        /// the lava path does not refresh shadows.
        /// </summary>
        public void NextLayer2()
        {
            this._currentLayerIndex++;

            if (this._currentLayerIndex < StaticData.LayersInATile)
            {
                // Damage from the previous layer does not carry over to the new one.
                this._currentStateDestruction = 0;

                int absX = (int)(Index.x * 10 / 10);
                int absY = (int)(Index.y * 10 / 10);

                int idTile = absX + 10 * absY;
                // Same id layout as NextLayer: x + 10 * y into TileData, with the same
                // List<object> requirement.
                List<object> tileArray = (List<object>)_map.TileData[idTile];

                // Same rule as NextLayer: elements 3 and 4 as boxed longs forming tens and units,
                // minus one.
                long type = (long)tileArray[3] * 10 + (long)tileArray[4];
                type--;

                this.Type = (TileType)((byte)type);

                // Looks up the amount needed for the new type in the list for the new index; an
                // unmatched type keeps the old amount.
                foreach (ConfigObject.ObjectTileConfig item in Singleton<ConfigObject>.Instance.ListTilesConfig[_currentLayerIndex])
                {
                    if (item.typeTile == Type)
                    {
                        AmountOfDestruction = item.amountOfDestruction;
                        break;
                    }
                }

                StringBuilder debug = new StringBuilder();

                foreach (var item in tileArray)
                {
                    debug.Append(item);
                    debug.Append('.');
                }

                // Sprite, redraw and batch rebuild follow the same order as in NextLayer.
                this._spriteTile.spriteId = StaticData.CollectionData.GetSpriteIdByName(TileTypeToSpriteName(Type));

                this.Draw();

                _map.RebuildBatch();
            }
            else
            {
                // At or past the bound the tile becomes lava; no shadow update follows on this
                // path.
                Type = TileType.L0_LAVA;
                this._spriteTile.spriteId = StaticData.CollectionData.GetSpriteIdByName(TileTypeToSpriteName(Type));
                _map.RebuildBatch();

                return;
            }
        }

        /// <summary>
        /// Jumps the tile to a given layer: setting the index to layer - 1 lets NextLayer2
        /// increment it to layer and load that type, or turn the tile to lava if layer reaches
        /// LayersInATile. Any object on the tile is destroyed afterwards.
        /// </summary>
        public void DigLayer(int layer)
        {
            this._currentLayerIndex = layer - 1;

            // Runs before NextLayer2, so the effect uses the type being removed, at the tile
            // center.
            Singleton<EffectManager>.Instance.AddEffectDestroy(Type, new Vector3(_centerSprite.x, _centerSprite.y, 0));

            this.NextLayer2();

            // The object is dropped only if DestroyObject leaves its sprite empty; otherwise it
            // stays, and details are redrawn either way.
            if (this._currentObjectOnTile != null)
            {
                if (this._currentObjectOnTile.sprite.type != tk2dBatchedSprite.Type.EmptyGameObject)
                {
                    this._currentObjectOnTile.DestroyObject();

                    if (this._currentObjectOnTile.sprite.type == tk2dBatchedSprite.Type.EmptyGameObject)
                    {
                        if (GUIManager.testVersion)
                            Debug.Log("empty trees on DigLayer");
                        this._currentObjectOnTile = null;
                        this.TypeObjectDetails = 0;
                    }

                    this._map.DrawDetail();
                }
            }
        }

        /// <summary>
        /// Finishes a dig once damage reaches AmountOfDestruction: plays the destroy effect and
        /// sound at the crack, hides the crack, reports the tile to SocketScript, advances a layer
        /// and logs the event. Requires _spriteCrack to exist; both Dig branches that call this
        /// have created it first.
        /// </summary>
        public void CheckDestroy()
        {
            // Greater-or-equal rather than equal, because one tap can add more than the remaining
            // amount: 3 damage of 4 plus a force of 2 gives 5.
            if (this._currentStateDestruction >= AmountOfDestruction)
            {
                Singleton<EffectManager>.Instance.AddEffectDestroy(Type, (Vector2)this._spriteCrack.position);
                UnityEngine.Object.FindObjectOfType<SoundManager>().OnTileDestroy();
                // The crack is hidden rather than removed, so the same sprite is reused on the
                // next layer.
                this._spriteCrack.type = tk2dBatchedSprite.Type.EmptyGameObject;

                // DestroyTile receives the tile before NextLayer changes its Type, layer index and
                // damage.
                Singleton<SocketScript>.Instance.DestroyTile(this);

                this.NextLayer();

                Singleton<GUIManager>.Instance.AddEvent(GUIManager.EventLogType.DestroyBlock);
            }

            // Runs whether or not the tile broke, so the sprite id and visibility changes Dig made
            // to the crack are rebuilt on every call.
            this._map.batcherLayerCrack.ForceBuild();
        }

        /// <summary>
        /// Выкапываем тайлы
        /// </summary>
        public bool Dig(int forceOfDestruction)
        {
            // Returns true when the tap did something: a consumable was sent, the tile took
            // damage, or an object on the tile took damage. Lava and None are rejected by sprite
            // id; both map to the l0_lava sprite, so one id covers both, and the check follows the
            // sprite shown rather than Type.
            if (this._spriteTile.spriteId == StaticData.CollectionData.GetSpriteIdByName(TileTypeToSpriteName(TileType.L0_LAVA)) || this._spriteTile.spriteId == StaticData.CollectionData.GetSpriteIdByName(TileTypeToSpriteName(TileType.L0_None)))
            {
                return false;
            }

            // A usable consumable takes the whole tap: the server is asked to apply it to this
            // tile and no damage, crack or worm handling follows.
            if (Singleton<UIConsumableManager>.Instance.CanUseConsumable())
            {
                // The server is given its own chunk id, converted from this map's WorldQuadrant,
                // plus the same x + 10 * y tile id used for TileData.
                int idChank = Utils.ConvertLocalChankToServer(Chank.WorldQuadrant);
                Vector2 index = this.Index;

                int absX = (int)(index.x * 10 / 10);
                int absY = (int)(index.y * 10/10);
                
                int idTile = absX + 10 * absY;

                int idConsumable = Singleton<UIConsumableManager>.Instance.GetIDConsumable();

                // Returns true right after sending; the tile's state is not changed locally here.
                Singleton<SocketScript>.Instance.UseEquipment(idChank, idTile, idConsumable);
                return true;
            }

            // The worm is notified on every tap that gets this far, whether or not the tile can be
            // dug or carries an object.
            if (this.wormObject != null)
            {
                this.wormObject.GetComponent<Worm>().OnClickWorm();
            }

            // Damage counts only on a tap that digs: the tile can be dug and holds no object.
            if (this.CanDig() && this._currentObjectOnTile == null)
                this._currentStateDestruction += forceOfDestruction;
            bool result = false;
            // Detail config entry whose idSpriteSate list supplies the crack sprites; indexes 0 to
            // 9 are read from it below.
            byte crackConfigId = 9;

            // Later taps once the crack exists. The single & evaluates both sides and binds
            // tighter than &&, so this reads CanDig() and no object and _showCrack. CanDig scans
            // all eight neighbours again on every evaluation, up to three times per tap.
            if (this.CanDig() & this._currentObjectOnTile == null && this._showCrack)
            {
                // The dig sound plays on every damaging tap, including the one that breaks the
                // tile.
                UnityEngine.Object.FindObjectOfType<SoundManager>().OnDig();

                // The stage index is damage times floor(10 / AmountOfDestruction): with 4 needed,
                // floor(2.5) = 2, so 3 damage shows stage 6. Since damage is below the amount
                // here, the index stays under 10, for example 9 of 10 gives 9. With more than 10
                // needed the factor is 0 and stage 0 shows until the tile breaks.
                if (this._currentStateDestruction < AmountOfDestruction)
                {
                    this._spriteCrack.type = tk2dBatchedSprite.Type.Sprite;
                    this._spriteCrack.spriteId = Singleton<ConfigObject>.Instance.ListDetailOnTilesConfig[crackConfigId].idSpriteSate[this._currentStateDestruction * Mathf.FloorToInt(10 / (float)AmountOfDestruction)];
                    // The hit effect appears only while the tile survives; CheckDestroy plays the
                    // destroy effect otherwise.
                    Singleton<EffectManager>.Instance.AddEffectHit(Type, (Vector2)this._spriteCrack.position);
                }
                else
                {
                    // Damage has reached the amount, so the crack is hidden and CheckDestroy below
                    // completes the dig.
                    this._spriteCrack.type = tk2dBatchedSprite.Type.EmptyGameObject;
                    
                }

                // Called on every effective tap so the crack batcher is rebuilt, not only when the
                // tile breaks.
                this.CheckDestroy();
                result = true;
            }
            else if (this.CanDig() & this._currentObjectOnTile == null && this._spriteCrack == null)
            {
                // First damaging tap on this tile: creates the crack sprite and sets _showCrack so
                // later taps take the branch above. The crack is created only while it is null, so
                // later layers reuse this same sprite.
                this._showCrack = true;

                UnityEngine.Object.FindObjectOfType<SoundManager>().OnDig();

                this._spriteCrack = new tk2dBatchedSprite();
                this._spriteCrack.name = (int)Index.x + "_" + (int)Index.y;
                this._spriteCrack.spriteCollection = StaticData.CollectionData;

                // Damage may already exceed the amount on this first tap, so the stage is clamped
                // to 9: needing 2 with a force of 5 gives 5 * 5 = 25, shown as 9.
                int state = _currentStateDestruction * Mathf.FloorToInt(10 / (float)AmountOfDestruction);
                if (state > 9)
                    state = 9;
                this._spriteCrack.spriteId = Singleton<ConfigObject>.Instance.ListDetailOnTilesConfig[crackConfigId].idSpriteSate[state];

                // Placed at the tile center, then its matrix is built, it is registered in the
                // map's destruction list and DrawCrack is asked to show it.
                this._spriteCrack.position = new Vector3(_centerSprite.x, _centerSprite.y, 0);
                this._spriteCrack.relativeMatrix.SetTRS(this._spriteCrack.position, this._spriteCrack.rotation, Vector3.one);
                this._map.spritesDestruction.Add(_spriteCrack);

                this._map.DrawCrack();                    
 
                Singleton<EffectManager>.Instance.AddEffectHit(Type, (Vector2)this._spriteCrack.position);
                // Can break the tile on the very first tap when the force meets
                // AmountOfDestruction.
                this.CheckDestroy();

                result = true;
            } 
            else if (this._currentObjectOnTile != null)
            {
                // An object whose sprite is already empty is ignored and the tap returns false.
                // Otherwise the force goes to the object; if that empties its sprite, the object
                // is dropped, the server is told and the tile advances a layer as if it had been
                // dug.
                if (this._currentObjectOnTile.sprite.type != tk2dBatchedSprite.Type.EmptyGameObject)
                {
                    // The tile's own damage counter is not touched in this branch, because the
                    // increment above requires no object.
                    this._currentObjectOnTile.Dig(forceOfDestruction);

                    result = true;

                    if (this._currentObjectOnTile.sprite.type == tk2dBatchedSprite.Type.EmptyGameObject)
                    {
                        if (GUIManager.testVersion)
                            Debug.Log("empty trees");

                        this._currentObjectOnTile = null;
                        this.TypeObjectDetails = 0;
                        // Reported before NextLayer changes the tile, matching the order in
                        // CheckDestroy.
                        Singleton<SocketScript>.Instance.DestroyTile(this);
                        this.NextLayer();
                    }
                    
                    // Details are redrawn after every hit on a live object, whether it broke or
                    // not.
                    this._map.DrawDetail();
                }
            }

            // Still false when CanDig fails with no object present, so a blocked tile reports that
            // nothing happened.
            return result;
        }

        /// <summary>
        /// True only when all eight neighbours count as open. A neighbour counts when its layer
        /// index is at least this tile's, when it is at index 0 while this tile is at 1, or when
        /// its Type is L0_LAVA or L0_None. Neighbours beyond this map come from the adjacent map
        /// through GetMapAtNoLoad; if that returns null the neighbour does not count, so an edge
        /// tile stays undiggable then.
        /// </summary>
        private bool CanDig()
        {
            int openNeighbours = 0;
            int x = (int)Index.x;
            int y = (int)Index.y;
            // h is read from dimension 0 and w from dimension 1, while x indexes dimension 0; on a
            // square array the two are equal.
            int h = _map.Tiles.GetLength(0);
            int w = _map.Tiles.GetLength(1);

#region near tiles

            // Top-left neighbour (x - 1, y + 1). Inside the map it is read directly; at the
            // top-left corner it comes from the diagonal map, along the top edge from the map
            // above, and otherwise from the map to the left.
            if (x - 1 >= 0 && x - 1 < w && y + 1 >= 0 && y + 1 < h)
            {
                // The else-if chain counts a neighbour at most once even when several tests hold.
                // The second test lets a tile at index 1 open beside neighbours still at index 0,
                // which the first test would reject because 0 is less than 1.
                if (_map.Tiles[x - 1, y + 1].CurrentLayerIndex >= this._currentLayerIndex)
                    openNeighbours++;
                else if (_map.Tiles[x - 1, y + 1].CurrentLayerIndex == 0 && _currentLayerIndex == 1)
                    openNeighbours++;
                else if ((byte)_map.Tiles[x - 1, y + 1].Type == 0)
                    openNeighbours++;
                else if ((byte)_map.Tiles[x - 1, y + 1].Type == 1)
                    openNeighbours++;
            }
            else if (x - 1 == -1 && y + 1 == h)
            {
                // Both indexes wrap: x = 0 gives column 10 + (0 - 1) = 9 of the left-hand map, and
                // y + 1 = 10 gives row 10 - 10 = 0 of the map above, which assumes 10 tiles per
                // side.
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X - 1, _map.WorldQuadrant.Y + 1));

                if (target != null)
                {
                    if (target.Tiles[10 + (x - 1), 10 - (y + 1)].CurrentLayerIndex >= this._currentLayerIndex)
                        openNeighbours++;
                    else if (target.Tiles[10 + (x - 1), 10 - (y + 1)].CurrentLayerIndex == 0 && _currentLayerIndex == 1)
                        openNeighbours++;
                    else if ((byte)target.Tiles[10 + (x - 1), 10 - (y + 1)].Type == 0)
                        openNeighbours++;
                    else if ((byte)target.Tiles[10 + (x - 1), 10 - (y + 1)].Type == 1)
                        openNeighbours++;
                }
            }
            else if (y + 1 == h)
            {
                // Top edge only: column x - 1 and row 10 - (y + 1) of the map one step up in
                // WorldQuadrant Y.
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X, _map.WorldQuadrant.Y + 1));

                if (target != null)
                {
                    if (target.Tiles[x - 1, 10 - (y + 1)].CurrentLayerIndex >= this._currentLayerIndex)
                        openNeighbours++;
                    else if (target.Tiles[x - 1, 10 - (y + 1)].CurrentLayerIndex == 0 && _currentLayerIndex == 1)
                        openNeighbours++;
                    else if ((byte)target.Tiles[x - 1, 10 - (y + 1)].Type == 0)
                        openNeighbours++;
                    else if ((byte)target.Tiles[x - 1, 10 - (y + 1)].Type == 1)
                        openNeighbours++;
                }
            }
            else
            {
                // Left edge only: column 10 + (x - 1) of the map one step down in WorldQuadrant X,
                // same row.
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X - 1, _map.WorldQuadrant.Y));

                if (target != null)
                {
                    if (target.Tiles[10 + (x - 1), (y + 1)].CurrentLayerIndex >= this._currentLayerIndex)
                        openNeighbours++;
                    else if (target.Tiles[10 + (x - 1), (y + 1)].CurrentLayerIndex == 0 && _currentLayerIndex == 1)
                        openNeighbours++;
                    else if ((byte)target.Tiles[10 + (x - 1), (y + 1)].Type == 0)
                        openNeighbours++;
                    else if ((byte)target.Tiles[10 + (x - 1), (y + 1)].Type == 1)
                        openNeighbours++;
                }
            }

            // Top neighbour (x, y + 1); past the top edge it is row 10 - (y + 1), which is 0 for y
            // = 9, of the map above.
            if (y + 1 >= 0 && y + 1 < h)
            {

                // A fresh tile at index 0 counts every available neighbour by this first test,
                // since any layer index is at least 0.
                if (_map.Tiles[x, y + 1].CurrentLayerIndex >= this._currentLayerIndex)
                    openNeighbours++;
                else if (_map.Tiles[x, y + 1].CurrentLayerIndex == 0 && _currentLayerIndex == 1)
                    openNeighbours++;
                else if ((byte)_map.Tiles[x, y + 1].Type == 0)
                    openNeighbours++;
                else if ((byte)_map.Tiles[x, y + 1].Type == 1)
                    openNeighbours++;
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X, _map.WorldQuadrant.Y + 1));

                if (target != null)
                {
                    if (target.Tiles[x, 10 - (y + 1)].CurrentLayerIndex >= this._currentLayerIndex)
                        openNeighbours++;
                    else if (target.Tiles[x, 10 - (y + 1)].CurrentLayerIndex == 0 && _currentLayerIndex == 1)
                        openNeighbours++;
                    else if ((byte)target.Tiles[x, 10 - (y + 1)].Type == 0)
                        openNeighbours++;
                    else if ((byte)target.Tiles[x, 10 - (y + 1)].Type == 1)
                        openNeighbours++;
                }
            }
            // Top-right neighbour (x + 1, y + 1), with the same corner, top-edge and right-edge
            // fallbacks as the top-left case, mirrored.
            if (x + 1 >= 0 && x + 1 < w && y + 1 >= 0 && y + 1 < h)
            {

                if (_map.Tiles[x + 1, y + 1].CurrentLayerIndex >= this._currentLayerIndex)
                    openNeighbours++;
                else if (_map.Tiles[x + 1, y + 1].CurrentLayerIndex == 0 && _currentLayerIndex == 1)
                    openNeighbours++;
                else if ((byte)_map.Tiles[x + 1, y + 1].Type == 0)
                    openNeighbours++;
                else if ((byte)_map.Tiles[x + 1, y + 1].Type == 1)
                    openNeighbours++;
            }
            else if (x + 1 == w && y + 1 == h)
            {
                // Right-side wrap: x + 1 = 10 gives column 10 - 10 = 0 of the map to the right,
                // and the row wraps to 0 of the map above.
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X + 1, _map.WorldQuadrant.Y + 1));

                if (target != null)
                {
                    if (target.Tiles[10 - (x + 1), 10 - (y + 1)].CurrentLayerIndex >= this._currentLayerIndex)
                        openNeighbours++;
                    else if (target.Tiles[10 - (x + 1), 10 - (y + 1)].CurrentLayerIndex == 0 && _currentLayerIndex == 1)
                        openNeighbours++;
                    else if ((byte)target.Tiles[10 - (x + 1), 10 - (y + 1)].Type == 0)
                        openNeighbours++;
                    else if ((byte)target.Tiles[10 - (x + 1), 10 - (y + 1)].Type == 1)
                        openNeighbours++;
                }
            }
            else if (x + 1 == w)
            {
                // Right edge only: column 10 - (x + 1) of the map one step up in WorldQuadrant X,
                // row y + 1.
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X + 1, _map.WorldQuadrant.Y));

                if (target != null)
                {
                    if (target.Tiles[10 - (x + 1), y + 1].CurrentLayerIndex >= this._currentLayerIndex)
                        openNeighbours++;
                    else if (target.Tiles[10 - (x + 1), y + 1].CurrentLayerIndex == 0 && _currentLayerIndex == 1)
                        openNeighbours++;
                    else if ((byte)target.Tiles[10 - (x + 1), y + 1].Type == 0)
                        openNeighbours++;
                    else if ((byte)target.Tiles[10 - (x + 1), y + 1].Type == 1)
                        openNeighbours++;
                }
            }
            else
            {
                // Top edge only: column x + 1 and row 0 of the map above.
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X, _map.WorldQuadrant.Y + 1));

                if (target != null)
                {
                    if (target.Tiles[x + 1, 10 - (y + 1)].CurrentLayerIndex >= this._currentLayerIndex)
                        openNeighbours++;
                    else if (target.Tiles[x + 1, 10 - (y + 1)].CurrentLayerIndex == 0 && _currentLayerIndex == 1)
                        openNeighbours++;
                    else if ((byte)target.Tiles[x + 1, 10 - (y + 1)].Type == 0)
                        openNeighbours++;
                    else if ((byte)target.Tiles[x + 1, 10 - (y + 1)].Type == 1)
                        openNeighbours++;
                }
            }

            // Right neighbour (x + 1, y), taken from column 0 of the map to the right when x + 1
            // passes the edge.
            if (x + 1 >= 0 && x + 1 < w)
            {
                if (_map.Tiles[x + 1, y].CurrentLayerIndex >= this._currentLayerIndex)
                    openNeighbours++;
                else if (_map.Tiles[x + 1, y].CurrentLayerIndex == 0 && _currentLayerIndex == 1)
                    openNeighbours++;
                else if ((byte)_map.Tiles[x + 1, y].Type == 0)
                    openNeighbours++;
                else if ((byte)_map.Tiles[x + 1, y].Type == 1)
                    openNeighbours++;
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X + 1, _map.WorldQuadrant.Y));

                if (target != null)
                {
                    if (target.Tiles[10 - (x + 1), y].CurrentLayerIndex >= this._currentLayerIndex)
                        openNeighbours++;
                    else if (target.Tiles[10 - (x + 1), y].CurrentLayerIndex == 0 && _currentLayerIndex == 1)
                        openNeighbours++;
                    else if ((byte)target.Tiles[10 - (x + 1), y].Type == 0)
                        openNeighbours++;
                    else if ((byte)target.Tiles[10 - (x + 1), y].Type == 1)
                        openNeighbours++;
                }
            }

            // Bottom-right neighbour (x + 1, y - 1); below the bottom edge, y - 1 = -1 becomes row
            // 10 + (-1) = 9 of the map below.
            if (x + 1 >= 0 && x + 1 < w && y - 1 >= 0 && y - 1 < h)
            {

                if (_map.Tiles[x + 1, y - 1].CurrentLayerIndex >= this._currentLayerIndex)
                    openNeighbours++;
                else if (_map.Tiles[x + 1, y - 1].CurrentLayerIndex == 0 && _currentLayerIndex == 1)
                    openNeighbours++;
                else if ((byte)_map.Tiles[x + 1, y - 1].Type == 0)
                    openNeighbours++;
                else if ((byte)_map.Tiles[x + 1, y - 1].Type == 1)
                    openNeighbours++;
            }
            else if (x + 1 == w && y - 1 == -1)
            {
                // Bottom-right corner: column 0 and row 9 of the map diagonally down-right.
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X + 1, _map.WorldQuadrant.Y - 1));

                if (target != null)
                {
                    if (target.Tiles[10 - (x + 1), 10 + (y - 1)].CurrentLayerIndex >= this._currentLayerIndex)
                        openNeighbours++;
                    else if (target.Tiles[10 - (x + 1), 10 + (y - 1)].CurrentLayerIndex == 0 && _currentLayerIndex == 1)
                        openNeighbours++;
                    else if ((byte)target.Tiles[10 - (x + 1), 10 + (y - 1)].Type == 0)
                        openNeighbours++;
                    else if ((byte)target.Tiles[10 - (x + 1), 10 + (y - 1)].Type == 1)
                        openNeighbours++;
                }
            }
            else if (y - 1 == -1)
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X, _map.WorldQuadrant.Y - 1));

                if (target != null)
                {
                    if (target.Tiles[x + 1, 10 + (y - 1)].CurrentLayerIndex >= this._currentLayerIndex)
                        openNeighbours++;
                    else if (target.Tiles[x + 1, 10 + (y - 1)].CurrentLayerIndex == 0 && _currentLayerIndex == 1)
                        openNeighbours++;
                    else if ((byte)target.Tiles[x + 1, 10 + (y - 1)].Type == 0)
                        openNeighbours++;
                    else if ((byte)target.Tiles[x + 1, 10 + (y - 1)].Type == 1)
                        openNeighbours++;
                }
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X + 1, _map.WorldQuadrant.Y));

                if (target != null)
                {
                    if (target.Tiles[10 - (x + 1), y - 1].CurrentLayerIndex >= this._currentLayerIndex)
                        openNeighbours++;
                    else if (target.Tiles[10 - (x + 1), y - 1].CurrentLayerIndex == 0 && _currentLayerIndex == 1)
                        openNeighbours++;
                    else if ((byte)target.Tiles[10 - (x + 1), y - 1].Type == 0)
                        openNeighbours++;
                    else if ((byte)target.Tiles[10 - (x + 1), y - 1].Type == 1)
                        openNeighbours++;
                }
            }

            // Bottom neighbour (x, y - 1), read from row 9 of the map below when y is 0.
            if (y - 1 >= 0 && y - 1 < h)
            {
                if (_map.Tiles[x, y - 1].CurrentLayerIndex >= this._currentLayerIndex)
                    openNeighbours++;
                else if (_map.Tiles[x, y - 1].CurrentLayerIndex == 0 && _currentLayerIndex == 1)
                    openNeighbours++;
                else if ((byte)_map.Tiles[x, y - 1].Type == 0)
                    openNeighbours++;
                else if ((byte)_map.Tiles[x, y - 1].Type == 1)
                    openNeighbours++;
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X, _map.WorldQuadrant.Y - 1));

                if (target != null)
                {
                    if (target.Tiles[x, 10 + (y - 1)].CurrentLayerIndex >= this._currentLayerIndex)
                        openNeighbours++;
                    else if (target.Tiles[x, 10 + (y - 1)].CurrentLayerIndex == 0 && _currentLayerIndex == 1)
                        openNeighbours++;
                    else if ((byte)target.Tiles[x, 10 + (y - 1)].Type == 0)
                        openNeighbours++;
                    else if ((byte)target.Tiles[x, 10 + (y - 1)].Type == 1)
                        openNeighbours++;
                }
            }

            // Bottom-left neighbour (x - 1, y - 1), with corner, bottom-edge and left-edge
            // fallbacks to the three maps around that corner.
            if (x - 1 >= 0 && x - 1 < w && y - 1 >= 0 && y - 1 < h)
            {
                if (_map.Tiles[x - 1, y - 1].CurrentLayerIndex >= this._currentLayerIndex)
                    openNeighbours++;
                else if (_map.Tiles[x - 1, y - 1].CurrentLayerIndex == 0 && _currentLayerIndex == 1)
                    openNeighbours++;
                else if ((byte)_map.Tiles[x - 1, y - 1].Type == 0)
                    openNeighbours++;
                else if ((byte)_map.Tiles[x - 1, y - 1].Type == 1)
                    openNeighbours++;
            }
            else if (x - 1 == -1 && y - 1 == -1)
            {
                // Bottom-left corner: column 9 and row 9 of the map diagonally down-left.
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X - 1, _map.WorldQuadrant.Y - 1));

                if (target != null)
                {
                    if (target.Tiles[10 + (x - 1), 10 + (y - 1)].CurrentLayerIndex >= this._currentLayerIndex)
                        openNeighbours++;
                    else if (target.Tiles[10 + (x - 1), 10 + (y - 1)].CurrentLayerIndex == 0 && _currentLayerIndex == 1)
                        openNeighbours++;
                    else if ((byte)target.Tiles[10 + (x - 1), 10 + (y - 1)].Type == 0)
                        openNeighbours++;
                    else if ((byte)target.Tiles[10 + (x - 1), 10 + (y - 1)].Type == 1)
                        openNeighbours++;
                }
            }
            else if (y - 1 == -1)
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X, _map.WorldQuadrant.Y - 1));

                if (target != null)
                {
                    if (target.Tiles[x - 1, 10 + (y - 1)].CurrentLayerIndex >= this._currentLayerIndex)
                        openNeighbours++;
                    else if (target.Tiles[x - 1, 10 + (y - 1)].CurrentLayerIndex == 0 && _currentLayerIndex == 1)
                        openNeighbours++;
                    else if ((byte)target.Tiles[x - 1, 10 + (y - 1)].Type == 0)
                        openNeighbours++;
                    else if ((byte)target.Tiles[x - 1, 10 + (y - 1)].Type == 1)
                        openNeighbours++;
                }
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X - 1, _map.WorldQuadrant.Y));

                if (target != null)
                {
                    if (target.Tiles[10 + (x - 1), y - 1].CurrentLayerIndex >= this._currentLayerIndex)
                        openNeighbours++;
                    else if (target.Tiles[10 + (x - 1), y - 1].CurrentLayerIndex == 0 && _currentLayerIndex == 1)
                        openNeighbours++;
                    else if ((byte)target.Tiles[10 + (x - 1), y - 1].Type == 0)
                        openNeighbours++;
                    else if ((byte)target.Tiles[10 + (x - 1), y - 1].Type == 1)
                        openNeighbours++;
                }
            }

            // Left neighbour (x - 1, y), read from column 9 of the map to the left when x is 0.
            if (x - 1 >= 0 && x - 1 < w)
            {
                if (_map.Tiles[x - 1, y].CurrentLayerIndex >= this._currentLayerIndex)
                    openNeighbours++;
                else if (_map.Tiles[x - 1, y].CurrentLayerIndex == 0 && _currentLayerIndex == 1)
                    openNeighbours++;
                else if ((byte)_map.Tiles[x - 1, y].Type == 0)
                    openNeighbours++;
                else if ((byte)_map.Tiles[x - 1, y].Type == 1)
                    openNeighbours++;
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X - 1, _map.WorldQuadrant.Y));

                if (target!=null)
                {
                      if (target.Tiles[10 + (x - 1), y].CurrentLayerIndex >= this._currentLayerIndex)
                        openNeighbours++;
                    else if (target.Tiles[10 + (x - 1), y].CurrentLayerIndex == 0 && _currentLayerIndex == 1)
                        openNeighbours++;
                    else if ((byte)target.Tiles[10 + (x - 1), y].Type == 0)
                        openNeighbours++;
                    else if ((byte)target.Tiles[10 + (x - 1), y].Type == 1)
                        openNeighbours++;
                }
            }
#endregion
            // Missing neighbours never count, so any adjacent map returned as null keeps the
            // result false.
            if (openNeighbours == 8)
                return true;
            else
                return false;
        }

        public void Dig2()
        {
        }

        /// <summary>
        /// Bit mask for the top-right corner: 1 for the neighbour above, 2 for the one to the
        /// right, 4 for the diagonal. Normally a neighbour counts when its layer index is at least
        /// layer or its Type is L0_LAVA; with isLava set, only an L0_LAVA neighbour counts. Returns
        /// -1 instead of 0 when nothing counts, so results are -1 or 1 to 7.
        /// </summary>
        private int CalculateTransistionTopRight(int layer, bool isLava)
        {
            int mask = 0;
            int x = (int)Index.x;
            int y = (int)Index.y;
            int h = _map.Tiles.GetLength(0);
            int w = _map.Tiles.GetLength(1); 

            #region near tiles
            // Bit 1: the tile above, or row 10 - (y + 1) of the map above past the top edge. A
            // null map adds nothing, the same as a neighbour that does not count.
            if (y + 1 >= 0 && y + 1 < h)
            {
                if (!isLava)
                {
                    // The two layer tests together accept any neighbour whose layer index is layer
                    // or deeper; unlike CanDig, L0_None neighbours are not counted.
                    if (_map.Tiles[x, y + 1].CurrentLayerIndex == layer)
                        mask++;
                    else  if (_map.Tiles[x, y + 1].CurrentLayerIndex >= layer + 1)
                        mask++;
                    else if ((byte)_map.Tiles[x, y + 1].Type == 0)
                        mask++;
                }
                else if ((byte)_map.Tiles[x, y + 1].Type == 0)
                {
                    mask++;
                }
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X, _map.WorldQuadrant.Y + 1));

                if (target != null)
                {
                    if (!isLava)
                    {
                        if (target.Tiles[x, 10 - (y + 1)].CurrentLayerIndex == layer)
                            mask++;
                        else if (target.Tiles[x, 10 - (y + 1)].CurrentLayerIndex >= layer + 1)
                            mask++;
                        else if ((byte)target.Tiles[x, 10 - (y + 1)].Type == 0)
                            mask++;
                    }
                    else if ((byte)target.Tiles[x, 10 - (y + 1)].Type == 0)
                    {
                        mask++;
                    }
                }
            }


            // Bit 2: the tile to the right, or column 10 - (x + 1) of the map to the right past
            // the right edge.
            if (x + 1 >= 0 && x + 1 < w)
            {
                if (!isLava)
                {
                    if (_map.Tiles[x + 1, y].CurrentLayerIndex == layer)
                        mask+=2;
                    else if (_map.Tiles[x + 1, y].CurrentLayerIndex >= layer + 1)
                        mask+=2;
                    else if ((byte)_map.Tiles[x + 1, y].Type == 0)
                        mask+=2;
                }
                else if ((byte)_map.Tiles[x + 1, y].Type == 0)
                {
                    mask+=2;
                }
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X + 1, _map.WorldQuadrant.Y));

                if (target != null)
                {
                    if (!isLava)
                    {
                        if (target.Tiles[10 - (x + 1), y].CurrentLayerIndex == layer)
                            mask += 2;
                        else if (target.Tiles[10 - (x + 1), y].CurrentLayerIndex >= layer + 1)
                            mask += 2;
                        else if ((byte)target.Tiles[10 - (x + 1), y].Type == 0)
                            mask += 2;
                    }
                    else if ((byte)target.Tiles[10 - (x + 1), y].Type == 0)
                    {
                        mask += 2;
                    }
                }
            }


            // Bit 4: the up-right diagonal, choosing the diagonal, right or upper map by which
            // edges x + 1 and y + 1 cross.
            if (x + 1 >= 0 && x + 1 < w && y + 1 >= 0 && y + 1 < h)
            {
                if (!isLava)
                {
                    if (_map.Tiles[x + 1, y + 1].CurrentLayerIndex == layer)
                        mask+=4;
                    else if (_map.Tiles[x + 1, y + 1].CurrentLayerIndex >= layer + 1)
                        mask+=4;
                    else if ((byte)_map.Tiles[x + 1, y + 1].Type == 0)
                        mask+=4;
                }
                else if ((byte)_map.Tiles[x + 1, y + 1].Type == 0)
                {
                    mask+=4;
                }
            }
            else if (x + 1 == w && y + 1 == h)
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X + 1, _map.WorldQuadrant.Y + 1));

                if (target != null)
                {
                    if (!isLava)
                    {
                        if (target.Tiles[10 - (x + 1), 10 - (y + 1)].CurrentLayerIndex == layer)
                            mask += 4;
                        else if (target.Tiles[10 - (x + 1), 10 - (y + 1)].CurrentLayerIndex >= layer + 1)
                            mask += 4;
                        else if ((byte)target.Tiles[10 - (x + 1), 10 - (y + 1)].Type == 0)
                            mask += 4;
                    }
                    else if ((byte)target.Tiles[10 - (x + 1), 10 - (y + 1)].Type == 0)
                    {
                        mask += 4;
                    }
                }
            }
            else if (x + 1 == w)
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X + 1, _map.WorldQuadrant.Y));

                if (target != null)
                {
                    if (!isLava)
                    {
                        if (target.Tiles[10 - (x + 1), y + 1].CurrentLayerIndex == layer)
                            mask += 4;
                        else if (target.Tiles[10 - (x + 1), y + 1].CurrentLayerIndex >= layer + 1)
                            mask += 4;
                        else if ((byte)target.Tiles[10 - (x + 1), y + 1].Type == 0)
                            mask += 4;
                    }
                    else if ((byte)target.Tiles[10 - (x + 1), y + 1].Type == 0)
                    {
                        mask += 4;
                    }
                }
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X, _map.WorldQuadrant.Y + 1));

                if (target != null)
                {
                    if (!isLava)
                    {
                        if (target.Tiles[x + 1, 10 - (y + 1)].CurrentLayerIndex == layer)
                            mask += 4;
                        else if (target.Tiles[x + 1, 10 - (y + 1)].CurrentLayerIndex >= layer + 1)
                            mask += 4;
                        else if ((byte)target.Tiles[x + 1, 10 - (y + 1)].Type == 0)
                            mask += 4;
                    }
                    else if ((byte)target.Tiles[x + 1, 10 - (y + 1)].Type == 0)
                    {
                        mask += 4;
                    }
                }
            }
            #endregion

            // Example: deeper tiles above and to the right with a shallower diagonal give 1 + 2 =
            // 3.
            if (mask > 0)
                return mask;
            else
                return -1;
        }

        /// <summary>
        /// Same mask as the top-right version, mirrored to the left: bit 1 above, bit 2 to the
        /// left, bit 4 up-left, with the same counting rules and the same -1 for an empty mask.
        /// </summary>
        private int CalculateTransistionTopLeft(int layer, bool isLava)
        {
            int mask = 0;
            int x = (int)Index.x;
            int y = (int)Index.y;
            int h = _map.Tiles.GetLength(0);
            int w = _map.Tiles.GetLength(1); 

            #region near tiles
            if (y + 1 >= 0 && y + 1 < h)
            {
                if (!isLava)
                {
                    if (_map.Tiles[x, y + 1].CurrentLayerIndex == layer)
                        mask++;
                    else if (_map.Tiles[x, y + 1].CurrentLayerIndex >= layer + 1)
                        mask++;
                    else if ((byte)_map.Tiles[x, y + 1].Type == 0)
                        mask++;
                }
                else if ((byte)_map.Tiles[x, y + 1].Type == 0)
                {
                    mask++;
                }
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X, _map.WorldQuadrant.Y + 1));

                if (target != null)
                {
                    if (!isLava)
                    {
                        if (target.Tiles[x, 10 - (y + 1)].CurrentLayerIndex == layer)
                            mask++;
                        else if (target.Tiles[x, 10 - (y + 1)].CurrentLayerIndex >= layer + 1)
                            mask++;
                        else if ((byte)target.Tiles[x, 10 - (y + 1)].Type == 0)
                            mask++;
                    }
                    else if ((byte)target.Tiles[x, 10 - (y + 1)].Type == 0)
                    {
                        mask++;
                    }
                }
            }


            // Bit 2 here is the left neighbour, column 10 + (x - 1) of the left map when x is 0.
            if (x - 1 >= 0 && x - 1 < w)
            {
                if (!isLava)
                {
                    if (_map.Tiles[x - 1, y].CurrentLayerIndex == layer)
                        mask+=2;
                    else if (_map.Tiles[x - 1, y].CurrentLayerIndex >= layer + 1)
                        mask+=2;
                    else if ((byte)_map.Tiles[x - 1, y].Type == 0)
                        mask+=2;
                }
                else if ((byte)_map.Tiles[x - 1, y].Type == 0)
                {
                    mask+=2;
                }
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X - 1, _map.WorldQuadrant.Y));

                if (target != null)
                {
                    if (!isLava)
                    {
                        if (target.Tiles[10 + (x - 1), y].CurrentLayerIndex == layer)
                            mask += 2;
                        else if (target.Tiles[10 + (x - 1), y].CurrentLayerIndex >= layer + 1)
                            mask += 2;
                        else if ((byte)target.Tiles[10 + (x - 1), y].Type == 0)
                            mask += 2;
                    }
                    else if ((byte)target.Tiles[10 + (x - 1), y].Type == 0)
                    {
                        mask += 2;
                    }
                }
            }


            // Bit 4: the up-left diagonal, with the corner, upper-map and left-map fallbacks.
            if (x - 1 >= 0 && x - 1 < w && y + 1 >= 0 && y + 1 < h)
            {
                if (!isLava)
                {
                    if (_map.Tiles[x - 1, y + 1].CurrentLayerIndex == layer)
                        mask+=4;
                    else if (_map.Tiles[x - 1, y + 1].CurrentLayerIndex >= layer + 1)
                        mask+=4;
                    else if ((byte)_map.Tiles[x - 1, y + 1].Type == 0)
                        mask+=4;
                }
                else if ((byte)_map.Tiles[x - 1, y + 1].Type == 0)
                {
                    mask+=4;
                }
            }
            else if (x - 1 == -1 && y + 1 == h)
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X - 1, _map.WorldQuadrant.Y + 1));

                if (target != null)
                {
                    if (!isLava)
                    {
                        if (target.Tiles[10 + (x - 1), 10 - (y + 1)].CurrentLayerIndex == layer)
                            mask += 4;
                        else if (target.Tiles[10 + (x - 1), 10 - (y + 1)].CurrentLayerIndex >= layer + 1)
                            mask += 4;
                        else if ((byte)target.Tiles[10 + (x - 1), 10 - (y + 1)].Type == 0)
                            mask += 4;
                    }
                    else if ((byte)target.Tiles[10 + (x - 1), 10 - (y + 1)].Type == 0)
                    {
                        mask += 4;
                    }
                }
            }
            else if (y + 1 == h)
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X, _map.WorldQuadrant.Y + 1));

                if (target != null)
                {
                    if (!isLava)
                    {
                        if (target.Tiles[x - 1, 10 - (y + 1)].CurrentLayerIndex == layer)
                            mask += 4;
                        else if (target.Tiles[x - 1, 10 - (y + 1)].CurrentLayerIndex >= layer + 1)
                            mask += 4;
                        else if ((byte)target.Tiles[x - 1, 10 - (y + 1)].Type == 0)
                            mask += 4;
                    }
                    else if ((byte)target.Tiles[x - 1, 10 - (y + 1)].Type == 0)
                    {
                        mask += 4;
                    }
                }
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X - 1, _map.WorldQuadrant.Y));

                if (target != null)
                {
                    if (!isLava)
                    {
                        if (target.Tiles[10 + (x - 1), y + 1].CurrentLayerIndex == layer)
                            mask += 4;
                        else if (target.Tiles[10 + (x - 1), y + 1].CurrentLayerIndex >= layer + 1)
                            mask += 4;
                        else if ((byte)target.Tiles[10 + (x - 1), y + 1].Type == 0)
                            mask += 4;
                    }
                    else if ((byte)target.Tiles[10 + (x - 1), y + 1].Type == 0)
                    {
                        mask += 4;
                    }
                }
            }
            #endregion
            
            // An empty mask becomes -1, which UpdateShadow handles together with 4.
            if (mask > 0)
                return mask;
            else
                return -1;
        }

        /// <summary>
        /// Bottom-right mask: bit 1 below, bit 2 to the right, bit 4 down-right, with the same
        /// counting rules and lava mode as the other corners.
        /// </summary>
        private int CalculateTransistionButtomRight(int layer, bool isLava)
        {
            int mask = 0;
            int x = (int)Index.x;
            int y = (int)Index.y;
            int h = _map.Tiles.GetLength(0);
            int w = _map.Tiles.GetLength(1);

            #region near tiles
            // Bit 1 is the tile below, or row 10 + (y - 1) of the map below when y is 0.
            if (y - 1 >= 0 && y - 1 < h)
            {
                if (!isLava)
                {
                    if (_map.Tiles[x, y - 1].CurrentLayerIndex == layer)
                        mask++;
                    else if (_map.Tiles[x, y - 1].CurrentLayerIndex >= layer + 1)
                        mask++;
                    else if ((byte)_map.Tiles[x, y - 1].Type == 0)
                        mask++;
                }
                else if ((byte)_map.Tiles[x, y - 1].Type == 0)
                {
                    mask++;
                }
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X, _map.WorldQuadrant.Y - 1));

                if (target != null)
                {
                    if (!isLava)
                    {
                        if (target.Tiles[x, 10 + (y - 1)].CurrentLayerIndex == layer)
                            mask++;
                        else if (target.Tiles[x, 10 + (y - 1)].CurrentLayerIndex >= layer + 1)
                            mask++;
                        else if ((byte)target.Tiles[x, 10 + (y - 1)].Type == 0)
                            mask++;
                    }
                    else if ((byte)target.Tiles[x, 10 + (y - 1)].Type == 0)
                    {
                        mask++;
                    }
                }
            }


            // Bit 2: the tile to the right, or column 0 of the map to the right.
            if (x + 1 >= 0 && x + 1 < w)
            {
                if (!isLava)
                {
                    if (_map.Tiles[x + 1, y].CurrentLayerIndex == layer)
                        mask+=2;
                    else if (_map.Tiles[x + 1, y].CurrentLayerIndex >= layer + 1)
                        mask+=2;
                    else if ((byte)_map.Tiles[x + 1, y].Type == 0)
                        mask+=2;
                }
                else if ((byte)_map.Tiles[x + 1, y].Type == 0)
                {
                    mask+=2;
                }
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X + 1, _map.WorldQuadrant.Y));

                if (target != null)
                {
                    if (!isLava)
                    {
                        if (target.Tiles[10 - (x + 1), y].CurrentLayerIndex == layer)
                            mask +=2;
                        else if (target.Tiles[10 - (x + 1), y].CurrentLayerIndex >= layer + 1)
                            mask +=2;
                        else if ((byte)target.Tiles[10 - (x + 1), y].Type == 0)
                            mask +=2;
                    }
                    else if ((byte)target.Tiles[10 - (x + 1), y].Type == 0)
                    {
                        mask +=2;
                    }
                }
            }


            // Bit 4: the down-right diagonal, from the map diagonally below-right when x + 1
            // reaches w and y is 0.
            if (x + 1 >= 0 && x + 1 < w && y - 1 >= 0 && y - 1 < h)
            {
                if (!isLava)
                {
                    if (_map.Tiles[x + 1, y - 1].CurrentLayerIndex == layer)
                        mask += 4;
                    else if (_map.Tiles[x + 1, y - 1].CurrentLayerIndex >= layer + 1)
                        mask += 4;
                    else if ((byte)_map.Tiles[x + 1, y - 1].Type == 0)
                        mask += 4;
                }
                else if ((byte)_map.Tiles[x + 1, y - 1].Type == 0)
                {
                    mask += 4;
                }
            }
            else if (x+1 == w && y-1 == -1)
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X + 1, _map.WorldQuadrant.Y - 1));

                if (target != null)
                {
                    if (!isLava)
                    {
                        if (target.Tiles[10 - (x + 1), 10 + (y - 1)].CurrentLayerIndex == layer)
                            mask += 4;
                        else if (target.Tiles[10 - (x + 1), 10 + (y - 1)].CurrentLayerIndex >= layer + 1)
                            mask += 4;
                        else if ((byte)target.Tiles[10 - (x + 1), 10 + (y - 1)].Type == 0)
                            mask += 4;
                    }
                    else if ((byte)target.Tiles[10 - (x + 1), 10 + (y - 1)].Type == 0)
                    {
                        mask += 4;
                    }
                }
            }
            else if (y - 1 == -1)
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X, _map.WorldQuadrant.Y - 1));

                if (target != null)
                {
                    if (!isLava)
                    {
                        if (target.Tiles[x + 1, 10 + (y - 1)].CurrentLayerIndex == layer)
                            mask += 4;
                        else if (target.Tiles[x + 1, 10 + (y - 1)].CurrentLayerIndex >= layer + 1)
                            mask += 4;
                        else if ((byte)target.Tiles[x + 1, 10 + (y - 1)].Type == 0)
                            mask += 4;
                    }
                    else if ((byte)target.Tiles[x + 1, 10 + (y - 1)].Type == 0)
                    {
                        mask += 4;
                    }
                }
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X + 1, _map.WorldQuadrant.Y));

                if (target != null)
                {
                    if (!isLava)
                    {
                        if (target.Tiles[10 - (x + 1), y - 1].CurrentLayerIndex == layer)
                            mask += 4;
                        else if (target.Tiles[10 - (x + 1), y - 1].CurrentLayerIndex >= layer + 1)
                            mask += 4;
                        else if ((byte)target.Tiles[10 - (x + 1), y - 1].Type == 0)
                            mask += 4;
                    }
                    else if ((byte)target.Tiles[10 - (x + 1), y - 1].Type == 0)
                    {
                        mask += 4;
                    }
                }
            }
            #endregion

            // Results range over -1 and 1 to 7, as in the other corner masks.
            if (mask > 0)
                return mask;
            else
                return -1;
        }

        /// <summary>
        /// Bottom-left mask: bit 1 below, bit 2 to the left, bit 4 down-left, counted the same way
        /// as the other corners.
        /// </summary>
        private int CalculateTransistionButtomLeft(int layer, bool isLava)
        {
            int mask = 0;
            int x = (int)Index.x;
            int y = (int)Index.y;
            int h = _map.Tiles.GetLength(0);
            int w = _map.Tiles.GetLength(1);

            #region near tiles
            if (y - 1 >= 0 && y - 1 < h)
            {
                if (!isLava)
                {
                    if (_map.Tiles[x, y - 1].CurrentLayerIndex == layer)
                        mask++;
                    else if (_map.Tiles[x, y - 1].CurrentLayerIndex >= layer + 1)
                        mask++;
                    else if ((byte)_map.Tiles[x, y - 1].Type == 0)
                        mask++;
                }
                else if ((byte)_map.Tiles[x, y - 1].Type == 0)
                {
                    mask++;
                }
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X, _map.WorldQuadrant.Y - 1));

                if (target != null)
                {
                    if (!isLava)
                    {
                        if (target.Tiles[x, 10 + (y - 1)].CurrentLayerIndex == layer)
                            mask++;
                        else if (target.Tiles[x, 10 + (y - 1)].CurrentLayerIndex >= layer + 1)
                            mask++;
                        else if ((byte)target.Tiles[x, 10 + (y - 1)].Type == 0)
                            mask++;
                    }
                    else if ((byte)target.Tiles[x, 10 + (y - 1)].Type == 0)
                    {
                        mask++;
                    }
                }
            }


            // Bit 2: the tile to the left, or column 9 of the left map when x is 0.
            if (x - 1 >= 0 && x - 1 < w)
            {
                if (!isLava)
                {
                    if (_map.Tiles[x - 1, y].CurrentLayerIndex == layer)
                        mask+=2;
                    else if (_map.Tiles[x - 1, y].CurrentLayerIndex >= layer + 1)
                        mask+=2;
                    else if ((byte)_map.Tiles[x - 1, y].Type == 0)
                        mask+=2;
                }
                else if ((byte)_map.Tiles[x - 1, y].Type == 0)
                {
                    mask+=2;
                }
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X - 1, _map.WorldQuadrant.Y));

                if (target != null)
                {
                    if (!isLava)
                    {
                        if (target.Tiles[10 + (x - 1), y].CurrentLayerIndex == layer)
                            mask +=2;
                        else if (target.Tiles[10 + (x - 1), y].CurrentLayerIndex >= layer+1)
                            mask +=2;
                        else if ((byte)target.Tiles[10 + (x - 1), y].Type == 0)
                            mask +=2;
                    }
                    else if ((byte)target.Tiles[10 + (x - 1), y].Type == 0)
                    {
                        mask +=2;
                    }
                }
            }


            // Bit 4: the down-left diagonal, from the map diagonally below-left when both x and y
            // are 0.
            if (x - 1 >= 0 && x - 1 < w && y - 1 >= 0 && y - 1 < h)
            {
                if (!isLava)
                {
                    if (_map.Tiles[x - 1, y - 1].CurrentLayerIndex == layer)
                        mask += 4;
                    else if (_map.Tiles[x - 1, y - 1].CurrentLayerIndex >= layer + 1)
                        mask += 4;
                    else if ((byte)_map.Tiles[x - 1, y - 1].Type == 0)
                        mask += 4;
                }
                else if ((byte)_map.Tiles[x - 1, y - 1].Type == 0)
                {
                    mask += 4;
                }
            }
            else if (x - 1 == -1 && y - 1 == -1)
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X - 1, _map.WorldQuadrant.Y - 1));

                if (target != null)
                {
                    if (!isLava)
                    {
                        if (target.Tiles[10 + (x - 1), 10 + (y - 1)].CurrentLayerIndex == layer)
                            mask += 4;
                        else if (target.Tiles[10 + (x - 1), 10 + (y - 1)].CurrentLayerIndex >= layer + 1)
                            mask += 4;
                        else if ((byte)target.Tiles[10 + (x - 1), 10 + (y - 1)].Type == 0)
                            mask += 4;
                    }
                    else if ((byte)target.Tiles[10 + (x - 1), 10 + (y - 1)].Type == 0)
                    {
                        mask += 4;
                    }
                }
            }
            else if (y - 1 == -1)
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X, _map.WorldQuadrant.Y - 1));

                if (target != null)
                {
                    if (!isLava)
                    {
                        if (target.Tiles[x - 1, 10 + (y - 1)].CurrentLayerIndex == layer)
                            mask += 4;
                        else if (target.Tiles[x - 1, 10 + (y - 1)].CurrentLayerIndex >= layer + 1)
                            mask += 4;
                        else if ((byte)target.Tiles[x - 1, 10 + (y - 1)].Type == 0)
                            mask += 4;
                    }
                    else if ((byte)target.Tiles[x - 1, 10 + (y - 1)].Type == 0)
                    {
                        mask += 4;
                    }
                }
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X - 1, _map.WorldQuadrant.Y));

                if (target != null)
                {
                    if (!isLava)
                    {
                        if (target.Tiles[10 + (x - 1), y - 1].CurrentLayerIndex == layer)
                            mask += 4;
                        else if (target.Tiles[10 + (x - 1), y - 1].CurrentLayerIndex >= layer + 1)
                            mask += 4;
                        else if ((byte)target.Tiles[10 + (x - 1), y - 1].Type == 0)
                            mask += 4;
                    }
                    else if ((byte)target.Tiles[10 + (x - 1), y - 1].Type == 0)
                    {
                        mask += 4;
                    }
                }
            }
            #endregion

            if (mask > 0)
                return mask;
            else
                return -1;
        }

        /// <summary>
        /// Sets each corner shadow sprite from that corner's mask. For each corner, 7 hides the
        /// sprite, -1 or 4 shows shadow_b, 1 or 5 (vertical neighbour only) and 2 or 6 (side
        /// neighbour only) show shadow_l in two orientations stretched on y, and 3 shows shadow_u.
        /// The diagonal bit only separates 3 from 7.
        /// </summary>
        public void UpdateShadow()
        {
            // Only tiles with a layer index above 1, or lava tiles, are handled; others are
            // skipped entirely, so shadows created earlier keep their last state.
            if (this._currentLayerIndex > 1 || this.Type == TileType.L0_LAVA)
            {
                bool isLava = false;
                
                // isLava switches the mask methods to count only L0_LAVA neighbours.
                if (this.Type == TileType.L0_LAVA)
                {
                    isLava = true;
                }
                else
                {
                    isLava = false;
                }

                // All four shadows are created together, so checking one is enough. They start
                // hidden at the bottom-left corner, which only Draw sets, and are added to the
                // map's shadow list once.
                if (this._spriteShadowTR == null)
                {
                    this._spriteShadowTR = new tk2dBatchedSprite();
                    this._spriteShadowTR.name = (int)Index.x + "_" + (int)Index.y;
                    this._spriteShadowTR.type = tk2dBatchedSprite.Type.EmptyGameObject;
                    this._spriteShadowTR.spriteCollection = StaticData.CollectionData;
                    this._spriteShadowTR.position = _buttomLeftSprite;
                    this._map.spritesShadow.Add(_spriteShadowTR);

                    this._spriteShadowTL = new tk2dBatchedSprite();
                    this._spriteShadowTL.name = (int)Index.x + "_" + (int)Index.y;
                    this._spriteShadowTL.type = tk2dBatchedSprite.Type.EmptyGameObject;
                    this._spriteShadowTL.spriteCollection = StaticData.CollectionData;
                    this._spriteShadowTL.position = _buttomLeftSprite;
                    this._map.spritesShadow.Add(_spriteShadowTL);

                    this._spriteShadowBR = new tk2dBatchedSprite();
                    this._spriteShadowBR.name = (int)Index.x + "_" + (int)Index.y;
                    this._spriteShadowBR.type = tk2dBatchedSprite.Type.EmptyGameObject;
                    this._spriteShadowBR.spriteCollection = StaticData.CollectionData;
                    this._spriteShadowBR.position = _buttomLeftSprite;
                    this._map.spritesShadow.Add(_spriteShadowBR);

                    _spriteShadowBL = new tk2dBatchedSprite();
                    this._spriteShadowBL.name = (int)Index.x + "_" + (int)Index.y;
                    this._spriteShadowBL.type = tk2dBatchedSprite.Type.EmptyGameObject;
                    this._spriteShadowBL.spriteCollection = StaticData.CollectionData;
                    this._spriteShadowBL.position = _buttomLeftSprite;
                    this._map.spritesShadow.Add(_spriteShadowBL);
                }

                // Scales are put back to unit on every run; only the shadow_l cases below stretch
                // them again.
                this._spriteShadowTL.baseScale.Set(1f, 1f, 1);
                this._spriteShadowBL.baseScale.Set(1f, 1f, 1);
                this._spriteShadowBR.baseScale.Set(1f, 1f, 1);
                this._spriteShadowTR.baseScale.Set(1f, 1f, 1);

                {
                    // Bottom-left corner. The mask method is re-run for each comparison; nothing
                    // between the calls changes tile state, so all of them return the same value,
                    // and every possible result, -1 and 1 to 7, falls in exactly one case.
                    if (CalculateTransistionButtomLeft(this._currentLayerIndex, isLava) == 7)
                    {
                        // Mask 7: all three neighbours count, so no shadow is drawn at this
                        // corner.
                        _spriteShadowBL.type = tk2dBatchedSprite.Type.EmptyGameObject;
                    }

                    // No orthogonal neighbour counts (-1, or 4 for the diagonal alone): shadow_b
                    // at the corner, turned 90 degrees.
                    if (CalculateTransistionButtomLeft(this._currentLayerIndex, isLava) == -1 || CalculateTransistionButtomLeft(this._currentLayerIndex, isLava) == 4)
                    {
                        _spriteShadowBL.type = tk2dBatchedSprite.Type.Sprite;
                        _spriteShadowBL.spriteId = StaticData.CollectionData.GetSpriteIdByName("shadow_b");
                        _spriteShadowBL.position = _buttomLeftSprite;

                        _spriteShadowBL.rotation.eulerAngles = new Vector3(0f, 0f, 90);
                    }

                    // Only the neighbour below counts (1, or 5 with the diagonal): shadow_l offset
                    // 0.25 right and 0.75 up, stretched 7.5 times on y and unrotated.
                    if (CalculateTransistionButtomLeft(this._currentLayerIndex, isLava) == 1 || CalculateTransistionButtomLeft(this._currentLayerIndex, isLava) == 5)
                    {
                        _spriteShadowBL.type = tk2dBatchedSprite.Type.Sprite;
                        _spriteShadowBL.position = new Vector3(_buttomLeftSprite.x + 0.25f, _buttomLeftSprite.y + 0.75f, 0f);
                        _spriteShadowBL.spriteId = StaticData.CollectionData.GetSpriteIdByName("shadow_l");
                        _spriteShadowBL.baseScale = new Vector3(1f, 7.5f, 1f);
                        _spriteShadowBL.rotation.eulerAngles = new Vector3(0f, 0f, 0);
                    }

                    // Only the left neighbour counts (2, or 6 with the diagonal): shadow_l offset
                    // 0.25 up, stretched the same way and turned 90 degrees.
                    if (CalculateTransistionButtomLeft(this._currentLayerIndex, isLava) == 6 || CalculateTransistionButtomLeft(this._currentLayerIndex, isLava) == 2)
                    {
                        _spriteShadowBL.type = tk2dBatchedSprite.Type.Sprite;
                        _spriteShadowBL.position = new Vector3(_buttomLeftSprite.x, _buttomLeftSprite.y + 0.25f, 0f);
                        _spriteShadowBL.spriteId = StaticData.CollectionData.GetSpriteIdByName("shadow_l");
                        _spriteShadowBL.baseScale = new Vector3(1f, 7.5f, 1f);
                        _spriteShadowBL.rotation.eulerAngles = new Vector3(0f, 0f, 90);
                    }

                    // Both orthogonal neighbours count but not the diagonal: shadow_u at the
                    // corner, turned 90 degrees.
                    if (CalculateTransistionButtomLeft(this._currentLayerIndex, isLava) == 3)
                    {
                        _spriteShadowBL.type = tk2dBatchedSprite.Type.Sprite;
                        _spriteShadowBL.position = _buttomLeftSprite;
                        _spriteShadowBL.spriteId = StaticData.CollectionData.GetSpriteIdByName("shadow_u");

                        _spriteShadowBL.rotation.eulerAngles = new Vector3(0f, 0f, 90);
                    }

                }

                {
                    // Bottom-right corner, with the same cases as bottom-left and offsets of 0.75
                    // to 1.5 along x and rotations of 180 or 90.
                    if (CalculateTransistionButtomRight(this._currentLayerIndex, isLava) == 7)
                    {
                        _spriteShadowBR.type = tk2dBatchedSprite.Type.EmptyGameObject;
                    }

                    if (CalculateTransistionButtomRight(this._currentLayerIndex, isLava) == -1 || CalculateTransistionButtomRight(this._currentLayerIndex, isLava) == 4)
                    {
                        _spriteShadowBR.type = tk2dBatchedSprite.Type.Sprite;
                        _spriteShadowBR.position = new Vector3(_buttomLeftSprite.x + 1.5f, _buttomLeftSprite.y, 0f);
                        _spriteShadowBR.spriteId = StaticData.CollectionData.GetSpriteIdByName("shadow_b");

                        _spriteShadowBR.rotation.eulerAngles = new Vector3(0f, 0f, 180);
                    }

                    if (CalculateTransistionButtomRight(this._currentLayerIndex, isLava) == 1 || CalculateTransistionButtomRight(this._currentLayerIndex, isLava) == 5)
                    {
                        _spriteShadowBR.type = tk2dBatchedSprite.Type.Sprite;
                        _spriteShadowBR.position = new Vector3(_buttomLeftSprite.x + 1.25f, _buttomLeftSprite.y, 0f);
                        _spriteShadowBR.spriteId = StaticData.CollectionData.GetSpriteIdByName("shadow_l");
                        _spriteShadowBR.baseScale = new Vector3(1f, 7.5f, 1f);
                        _spriteShadowBR.rotation.eulerAngles = new Vector3(0f, 0f, 180);
                    }

                    if (CalculateTransistionButtomRight(this._currentLayerIndex, isLava) == 6 || CalculateTransistionButtomRight(this._currentLayerIndex, isLava) == 2)
                    {
                        _spriteShadowBR.type = tk2dBatchedSprite.Type.Sprite;
                        _spriteShadowBR.position = new Vector3(_buttomLeftSprite.x + 0.75f, _buttomLeftSprite.y + 0.25f, 0f);
                        _spriteShadowBR.spriteId = StaticData.CollectionData.GetSpriteIdByName("shadow_l");
                        _spriteShadowBR.baseScale = new Vector3(1f, 7.5f, 1f);

                        _spriteShadowBR.rotation.eulerAngles = new Vector3(0f, 0f, 90);
                    }

                    if (CalculateTransistionButtomRight(this._currentLayerIndex, isLava) == 3)
                    {
                        _spriteShadowBR.type = tk2dBatchedSprite.Type.Sprite;
                        _spriteShadowBR.position = new Vector3(_buttomLeftSprite.x + 1.5f, _buttomLeftSprite.y, 0f);
                        _spriteShadowBR.spriteId = StaticData.CollectionData.GetSpriteIdByName("shadow_u");

                        _spriteShadowBR.rotation.eulerAngles = new Vector3(0f, 0f, 180);
                    }
                }

                {
                    // Top-right corner; offsets reach 1.5 in both x and y from the bottom-left
                    // anchor, with rotations of -90 and -180.
                    if (CalculateTransistionTopRight(this._currentLayerIndex, isLava) == 7)
                    {
                        _spriteShadowTR.type = tk2dBatchedSprite.Type.EmptyGameObject;
                    }

                    if (CalculateTransistionTopRight(this._currentLayerIndex, isLava) == -1 || CalculateTransistionTopRight(this._currentLayerIndex, isLava) == 4)
                    {
                        _spriteShadowTR.type = tk2dBatchedSprite.Type.Sprite;
                        _spriteShadowTR.position = new Vector3(_buttomLeftSprite.x + 1.5f, _buttomLeftSprite.y + 1.5f, 0f);
                        _spriteShadowTR.spriteId = StaticData.CollectionData.GetSpriteIdByName("shadow_b");

                        _spriteShadowTR.rotation.eulerAngles = new Vector3(0f, 0f, -90);
                    }

                    if (CalculateTransistionTopRight(this._currentLayerIndex, isLava) == 1 || CalculateTransistionTopRight(this._currentLayerIndex, isLava) == 5)
                    {
                        _spriteShadowTR.type = tk2dBatchedSprite.Type.Sprite;
                        _spriteShadowTR.position = new Vector3(_buttomLeftSprite.x + 1.25f, _buttomLeftSprite.y + 0.75f, 0);
                        _spriteShadowTR.baseScale = new Vector3(1f, 7.5f, 1f);
                        _spriteShadowTR.spriteId = StaticData.CollectionData.GetSpriteIdByName("shadow_l");

                        _spriteShadowTR.rotation.eulerAngles = new Vector3(0f, 0f, -180);
                    }

                    if (CalculateTransistionTopRight(this._currentLayerIndex, isLava) == 6 || CalculateTransistionTopRight(this._currentLayerIndex, isLava) == 2)
                    {
                        _spriteShadowTR.type = tk2dBatchedSprite.Type.Sprite;
                        _spriteShadowTR.position = new Vector3(_buttomLeftSprite.x + 1.5f, _buttomLeftSprite.y + 1.25f, 0f);
                        _spriteShadowTR.baseScale = new Vector3(1, 7.5f, 1);
                        _spriteShadowTR.spriteId = StaticData.CollectionData.GetSpriteIdByName("shadow_l");

                        _spriteShadowTR.rotation.eulerAngles = new Vector3(0f, 0f, -90);
                    }

                    if (CalculateTransistionTopRight(this._currentLayerIndex, isLava) == 3)
                    {
                        _spriteShadowTR.type = tk2dBatchedSprite.Type.Sprite;
                        _spriteShadowTR.position = new Vector3(_buttomLeftSprite.x + 1.5f, _buttomLeftSprite.y + 1.5f, 0f);
                        _spriteShadowTR.spriteId = StaticData.CollectionData.GetSpriteIdByName("shadow_u");

                        _spriteShadowTR.rotation.eulerAngles = new Vector3(0f, 0f, -90);
                    }
                }

                {
                    // Top-left corner; offsets sit at the left edge, 1.25 to 1.5 above the anchor,
                    // with rotations of 0 and -90.
                    if (CalculateTransistionTopLeft(this._currentLayerIndex, isLava) == 7)
                    {
                        _spriteShadowTL.type = tk2dBatchedSprite.Type.EmptyGameObject;
                    }

                    if (CalculateTransistionTopLeft(this._currentLayerIndex, isLava) == -1 || CalculateTransistionTopLeft(this._currentLayerIndex, isLava) == 4)
                    {
                        _spriteShadowTL.type = tk2dBatchedSprite.Type.Sprite;
                        _spriteShadowTL.position = new Vector3(_buttomLeftSprite.x, _buttomLeftSprite.y + 1.5f, 0);
                        _spriteShadowTL.spriteId = StaticData.CollectionData.GetSpriteIdByName("shadow_b");

                        _spriteShadowTL.rotation.eulerAngles = new Vector3(0f, 0f, 0);
                    }

                    if (CalculateTransistionTopLeft(this._currentLayerIndex, isLava) == 1 || CalculateTransistionTopLeft(this._currentLayerIndex, isLava) == 5)
                    {
                        _spriteShadowTL.type = tk2dBatchedSprite.Type.Sprite;
                        _spriteShadowTL.position = new Vector3(_buttomLeftSprite.x + 0.25f, _buttomLeftSprite.y + 1.5f, 0f);
                        _spriteShadowTL.baseScale = new Vector3(1f, 7.5f, 1f);
                        _spriteShadowTL.spriteId = StaticData.CollectionData.GetSpriteIdByName("shadow_l");

                        _spriteShadowTL.rotation.eulerAngles = new Vector3(0f, 0f, 0);
                    }

                    if (CalculateTransistionTopLeft(this._currentLayerIndex, isLava) == 6 || CalculateTransistionTopLeft(this._currentLayerIndex, isLava) == 2)
                    {
                        _spriteShadowTL.type = tk2dBatchedSprite.Type.Sprite;
                        _spriteShadowTL.position = new Vector3(_buttomLeftSprite.x + 0.75f, _buttomLeftSprite.y + 1.25f, 0f);
                        _spriteShadowTL.baseScale = new Vector3(1f, 7.5f, 1f);
                        _spriteShadowTL.spriteId = StaticData.CollectionData.GetSpriteIdByName("shadow_l");

                        _spriteShadowTL.rotation.eulerAngles = new Vector3(0f, 0f, -90);
                    }

                    if (CalculateTransistionTopLeft(this._currentLayerIndex, isLava) == 3)
                    {
                        _spriteShadowTL.type = tk2dBatchedSprite.Type.Sprite;
                        _spriteShadowTL.position = new Vector3(_buttomLeftSprite.x, _buttomLeftSprite.y + 1.5f, 0);
                        _spriteShadowTL.spriteId = StaticData.CollectionData.GetSpriteIdByName("shadow_u");

                        _spriteShadowTL.rotation.eulerAngles = new Vector3(0f, 0f, 0);
                    }
                }

                // Commits the positions and rotations chosen above to each sprite's matrix; all
                // four sprites exist by this point, so each check passes.
                if (_spriteShadowTR != null)
                    _spriteShadowTR.relativeMatrix.SetTRS(_spriteShadowTR.position, _spriteShadowTR.rotation, Vector3.one);

                if (_spriteShadowTL != null)
                    _spriteShadowTL.relativeMatrix.SetTRS(_spriteShadowTL.position, _spriteShadowTL.rotation, Vector3.one);

                if (_spriteShadowBL != null)
                    _spriteShadowBL.relativeMatrix.SetTRS(_spriteShadowBL.position, _spriteShadowBL.rotation, Vector3.one);

                if (_spriteShadowBR != null)
                    _spriteShadowBR.relativeMatrix.SetTRS(_spriteShadowBR.position, _spriteShadowBR.rotation, Vector3.one);
            }
        }

        #region lava border
        /// <summary>
        /// Same mask as CalculateTransistionTopRight with isLava false: bit 1 above, bit 2 right,
        /// bit 4 up-right, counting neighbours at layer or deeper or of type L0_LAVA, and -1 when
        /// none count.
        /// </summary>
        private int CalculateTransistionLavaTopRight(int layer)
        {
            int mask = 0;
            int x = (int)Index.x;
            int y = (int)Index.y;
            int h = _map.Tiles.GetLength(0);
            int w = _map.Tiles.GetLength(1);

            #region near tiles
            // Bit 1: above, wrapping to row 0 of the map above past the top edge.
            if (y + 1 >= 0 && y + 1 < h)
            {
                if (_map.Tiles[x, y + 1].CurrentLayerIndex == layer)
                    mask++;
                else if (_map.Tiles[x, y + 1].CurrentLayerIndex >= layer + 1)
                    mask++;
                else if ((byte)_map.Tiles[x, y + 1].Type == 0)
                    mask++;
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X, _map.WorldQuadrant.Y + 1));

                if (target != null)
                {
                    if (target.Tiles[x, 10 - (y + 1)].CurrentLayerIndex == layer)
                        mask++;
                    else if (target.Tiles[x, 10 - (y + 1)].CurrentLayerIndex >= layer + 1)
                        mask++;
                    else if ((byte)target.Tiles[x, 10 - (y + 1)].Type == 0)
                        mask++;
                }
            }


            // Bit 2: right, wrapping to column 0 of the map to the right.
            if (x + 1 >= 0 && x + 1 < w)
            {
                if (_map.Tiles[x + 1, y].CurrentLayerIndex == layer)
                    mask += 2;
                else if (_map.Tiles[x + 1, y].CurrentLayerIndex >= layer + 1)
                    mask += 2;
                else if ((byte)_map.Tiles[x + 1, y].Type == 0)
                    mask += 2;
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X + 1, _map.WorldQuadrant.Y));

                if (target != null)
                {
                    if (target.Tiles[10 - (x + 1), y].CurrentLayerIndex == layer)
                        mask += 2;
                    else if (target.Tiles[10 - (x + 1), y].CurrentLayerIndex >= layer + 1)
                        mask += 2;
                    else if ((byte)target.Tiles[10 - (x + 1), y].Type == 0)
                        mask += 2;
                }
            }


            // Bit 4: up-right diagonal, with the same corner and edge fallbacks as the top-right
            // mask.
            if (x + 1 >= 0 && x + 1 < w && y + 1 >= 0 && y + 1 < h)
            {
                if (_map.Tiles[x + 1, y + 1].CurrentLayerIndex == layer)
                    mask += 4;
                else if (_map.Tiles[x + 1, y + 1].CurrentLayerIndex >= layer + 1)
                    mask += 4;
                else if ((byte)_map.Tiles[x + 1, y + 1].Type == 0)
                    mask += 4;
            }
            else if (x + 1 == w && y + 1 == h)
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X + 1, _map.WorldQuadrant.Y + 1));

                if (target != null)
                {
                    if (target.Tiles[10 - (x + 1), 10 - (y + 1)].CurrentLayerIndex == layer)
                        mask += 4;
                    else if (target.Tiles[10 - (x + 1), 10 - (y + 1)].CurrentLayerIndex >= layer + 1)
                        mask += 4;
                    else if ((byte)target.Tiles[10 - (x + 1), 10 - (y + 1)].Type == 0)
                        mask += 4;
                }
            }
            else if (x + 1 == w)
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X + 1, _map.WorldQuadrant.Y));

                if (target != null)
                {
                    if (target.Tiles[10 - (x + 1), y + 1].CurrentLayerIndex == layer)
                        mask += 4;
                    else if (target.Tiles[10 - (x + 1), y + 1].CurrentLayerIndex >= layer + 1)
                        mask += 4;
                    else if ((byte)target.Tiles[10 - (x + 1), y + 1].Type == 0)
                        mask += 4;
                }
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X, _map.WorldQuadrant.Y + 1));

                if (target != null)
                {
                    if (target.Tiles[x + 1, 10 - (y + 1)].CurrentLayerIndex == layer)
                        mask += 4;
                    else if (target.Tiles[x + 1, 10 - (y + 1)].CurrentLayerIndex >= layer + 1)
                        mask += 4;
                    else if ((byte)target.Tiles[x + 1, 10 - (y + 1)].Type == 0)
                        mask += 4;
                }
            }
            #endregion

            if (mask > 0)
                return mask;
            else
                return -1;
        }

        /// <summary>
        /// Lava-border copy of the top-left mask, computing the same result as
        /// CalculateTransistionTopLeft with isLava false.
        /// </summary>
        private int CalculateTransistionLavaTopLeft(int layer)
        {
            int mask = 0;
            int x = (int)Index.x;
            int y = (int)Index.y;
            int h = _map.Tiles.GetLength(0);
            int w = _map.Tiles.GetLength(1);

            #region near tiles
            if (y + 1 >= 0 && y + 1 < h)
            {
                if (_map.Tiles[x, y + 1].CurrentLayerIndex == layer)
                    mask++;
                else if (_map.Tiles[x, y + 1].CurrentLayerIndex >= layer + 1)
                    mask++;
                else if ((byte)_map.Tiles[x, y + 1].Type == 0)
                    mask++;
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X, _map.WorldQuadrant.Y + 1));

                if (target != null)
                {
                    if (target.Tiles[x, 10 - (y + 1)].CurrentLayerIndex == layer)
                        mask++;
                    else if (target.Tiles[x, 10 - (y + 1)].CurrentLayerIndex >= layer + 1)
                        mask++;
                    else if ((byte)target.Tiles[x, 10 - (y + 1)].Type == 0)
                        mask++;
                }
            }


            // Bit 2: left, wrapping to column 9 of the left map when x is 0.
            if (x - 1 >= 0 && x - 1 < w)
            {
                if (_map.Tiles[x - 1, y].CurrentLayerIndex == layer)
                    mask += 2;
                else if (_map.Tiles[x - 1, y].CurrentLayerIndex >= layer + 1)
                    mask += 2;
                else if ((byte)_map.Tiles[x - 1, y].Type == 0)
                    mask += 2;
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X - 1, _map.WorldQuadrant.Y));

                if (target != null)
                {
                    if (target.Tiles[10 + (x - 1), y].CurrentLayerIndex == layer)
                        mask += 2;
                    else if (target.Tiles[10 + (x - 1), y].CurrentLayerIndex >= layer + 1)
                        mask += 2;
                    else if ((byte)target.Tiles[10 + (x - 1), y].Type == 0)
                        mask += 2;
                }
            }


            if (x - 1 >= 0 && x - 1 < w && y + 1 >= 0 && y + 1 < h)
            {
                if (_map.Tiles[x - 1, y + 1].CurrentLayerIndex == layer)
                    mask += 4;
                else if (_map.Tiles[x - 1, y + 1].CurrentLayerIndex >= layer + 1)
                    mask += 4;
                else if ((byte)_map.Tiles[x - 1, y + 1].Type == 0)
                    mask += 4;
            }
            else if (x - 1 == -1 && y + 1 == h)
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X - 1, _map.WorldQuadrant.Y + 1));

                if (target != null)
                {
                    if (target.Tiles[10 + (x - 1), 10 - (y + 1)].CurrentLayerIndex == layer)
                        mask += 4;
                    else if (target.Tiles[10 + (x - 1), 10 - (y + 1)].CurrentLayerIndex >= layer + 1)
                        mask += 4;
                    else if ((byte)target.Tiles[10 + (x - 1), 10 - (y + 1)].Type == 0)
                        mask += 4;
                }
            }
            else if (y + 1 == h)
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X, _map.WorldQuadrant.Y + 1));

                if (target != null)
                {
                    if (target.Tiles[x - 1, 10 - (y + 1)].CurrentLayerIndex == layer)
                        mask += 4;
                    else if (target.Tiles[x - 1, 10 - (y + 1)].CurrentLayerIndex >= layer + 1)
                        mask += 4;
                    else if ((byte)target.Tiles[x - 1, 10 - (y + 1)].Type == 0)
                        mask += 4;
                }
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X - 1, _map.WorldQuadrant.Y));

                if (target != null)
                {
                    if (target.Tiles[10 + (x - 1), y + 1].CurrentLayerIndex == layer)
                        mask += 4;
                    else if (target.Tiles[10 + (x - 1), y + 1].CurrentLayerIndex >= layer + 1)
                        mask += 4;
                    else if ((byte)target.Tiles[10 + (x - 1), y + 1].Type == 0)
                        mask += 4;
                }
            }
            #endregion

            if (mask > 0)
                return mask;
            else
                return -1;
        }

        /// <summary>
        /// Lava-border copy of the bottom-right mask: bit 1 below, bit 2 right, bit 4 down-right.
        /// </summary>
        private int CalculateTransistionLavaButtomRight(int layer)
        {
            int mask = 0;
            int x = (int)Index.x;
            int y = (int)Index.y;
            int h = _map.Tiles.GetLength(0);
            int w = _map.Tiles.GetLength(1);

            #region near tiles
            // Bit 1: below, wrapping to row 9 of the map below when y is 0.
            if (y - 1 >= 0 && y - 1 < h)
            {
                if (_map.Tiles[x, y - 1].CurrentLayerIndex == layer)
                    mask++;
                else if (_map.Tiles[x, y - 1].CurrentLayerIndex >= layer + 1)
                    mask++;
                else if ((byte)_map.Tiles[x, y - 1].Type == 0)
                    mask++;
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X, _map.WorldQuadrant.Y - 1));

                if (target != null)
                {
                    if (target.Tiles[x, 10 + (y - 1)].CurrentLayerIndex == layer)
                        mask++;
                    else if (target.Tiles[x, 10 + (y - 1)].CurrentLayerIndex >= layer + 1)
                        mask++;
                    else if ((byte)target.Tiles[x, 10 + (y - 1)].Type == 0)
                        mask++;
                }
            }


            if (x + 1 >= 0 && x + 1 < w)
            {
                if (_map.Tiles[x + 1, y].CurrentLayerIndex == layer)
                    mask += 2;
                else if (_map.Tiles[x + 1, y].CurrentLayerIndex >= layer + 1)
                    mask += 2;
                else if ((byte)_map.Tiles[x + 1, y].Type == 0)
                    mask += 2;
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X + 1, _map.WorldQuadrant.Y));

                if (target != null)
                {
                    if (target.Tiles[10 - (x + 1), y].CurrentLayerIndex == layer)
                        mask += 2;
                    else if (target.Tiles[10 - (x + 1), y].CurrentLayerIndex >= layer + 1)
                        mask += 2;
                    else if ((byte)target.Tiles[10 - (x + 1), y].Type == 0)
                        mask += 2;
                }
            }


            if (x + 1 >= 0 && x + 1 < w && y - 1 >= 0 && y - 1 < h)
            {
                if (_map.Tiles[x + 1, y - 1].CurrentLayerIndex == layer)
                    mask += 4;
                else if (_map.Tiles[x + 1, y - 1].CurrentLayerIndex >= layer + 1)
                    mask += 4;
                else if ((byte)_map.Tiles[x + 1, y - 1].Type == 0)
                    mask += 4;
            }
            else if (x + 1 == w && y - 1 == -1)
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X + 1, _map.WorldQuadrant.Y - 1));

                if (target != null)
                {
                    if (target.Tiles[10 - (x + 1), 10 + (y - 1)].CurrentLayerIndex == layer)
                        mask += 4;
                    else if (target.Tiles[10 - (x + 1), 10 + (y - 1)].CurrentLayerIndex >= layer + 1)
                        mask += 4;
                    else if ((byte)target.Tiles[10 - (x + 1), 10 + (y - 1)].Type == 0)
                        mask += 4;
                }
            }
            else if (y - 1 == -1)
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X, _map.WorldQuadrant.Y - 1));

                if (target != null)
                {
                    if (target.Tiles[x + 1, 10 + (y - 1)].CurrentLayerIndex == layer)
                        mask += 4;
                    else if (target.Tiles[x + 1, 10 + (y - 1)].CurrentLayerIndex >= layer + 1)
                        mask += 4;
                    else if ((byte)target.Tiles[x + 1, 10 + (y - 1)].Type == 0)
                        mask += 4;
                }
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X + 1, _map.WorldQuadrant.Y));

                if (target != null)
                {
                    if (target.Tiles[10 - (x + 1), y - 1].CurrentLayerIndex == layer)
                        mask += 4;
                    else if (target.Tiles[10 - (x + 1), y - 1].CurrentLayerIndex >= layer + 1)
                        mask += 4;
                    else if ((byte)target.Tiles[10 - (x + 1), y - 1].Type == 0)
                        mask += 4;
                }
            }
            #endregion

            if (mask > 0)
                return mask;
            else
                return -1;
        }

        /// <summary>
        /// Lava-border copy of the bottom-left mask: bit 1 below, bit 2 left, bit 4 down-left.
        /// </summary>
        private int CalculateTransistionLavaButtomLeft(int layer)
        {
            int mask = 0;
            int x = (int)Index.x;
            int y = (int)Index.y;
            int h = _map.Tiles.GetLength(0);
            int w = _map.Tiles.GetLength(1);

            #region near tiles
            if (y - 1 >= 0 && y - 1 < h)
            {
                if (_map.Tiles[x, y - 1].CurrentLayerIndex == layer)
                    mask++;
                else if (_map.Tiles[x, y - 1].CurrentLayerIndex >= layer + 1)
                    mask++;
                else if ((byte)_map.Tiles[x, y - 1].Type == 0)
                    mask++;
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X, _map.WorldQuadrant.Y - 1));

                if (target != null)
                {
                    if (target.Tiles[x, 10 + (y - 1)].CurrentLayerIndex == layer)
                        mask++;
                    else if (target.Tiles[x, 10 + (y - 1)].CurrentLayerIndex >= layer + 1)
                        mask++;
                    else if ((byte)target.Tiles[x, 10 + (y - 1)].Type == 0)
                        mask++;
                }
            }


            if (x - 1 >= 0 && x - 1 < w)
            {
                if (_map.Tiles[x - 1, y].CurrentLayerIndex == layer)
                    mask += 2;
                else if (_map.Tiles[x - 1, y].CurrentLayerIndex >= layer + 1)
                    mask += 2;
                else if ((byte)_map.Tiles[x - 1, y].Type == 0)
                    mask += 2;
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X - 1, _map.WorldQuadrant.Y));

                if (target != null)
                {
                    if (target.Tiles[10 + (x - 1), y].CurrentLayerIndex == layer)
                        mask += 2;
                    else if (target.Tiles[10 + (x - 1), y].CurrentLayerIndex >= layer + 1)
                        mask += 2;
                    else if ((byte)target.Tiles[10 + (x - 1), y].Type == 0)
                        mask += 2;
                }
            }


            // Bit 4: down-left diagonal, taken from the diagonal map when both x and y are 0.
            if (x - 1 >= 0 && x - 1 < w && y - 1 >= 0 && y - 1 < h)
            {
                if (_map.Tiles[x - 1, y - 1].CurrentLayerIndex == layer)
                    mask += 4;
                else if (_map.Tiles[x - 1, y - 1].CurrentLayerIndex >= layer + 1)
                    mask += 4;
                else if ((byte)_map.Tiles[x - 1, y - 1].Type == 0)
                    mask += 4;
            }
            else if (x - 1 == -1 && y - 1 == -1)
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X - 1, _map.WorldQuadrant.Y - 1));

                if (target != null)
                {
                    if (target.Tiles[10 + (x - 1), 10 + (y - 1)].CurrentLayerIndex == layer)
                        mask += 4;
                    else if (target.Tiles[10 + (x - 1), 10 + (y - 1)].CurrentLayerIndex >= layer + 1)
                        mask += 4;
                    else if ((byte)target.Tiles[10 + (x - 1), 10 + (y - 1)].Type == 0)
                        mask += 4;
                }
            }
            else if (y - 1 == -1)
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X, _map.WorldQuadrant.Y - 1));

                if (target != null)
                {
                    if (target.Tiles[x - 1, 10 + (y - 1)].CurrentLayerIndex == layer)
                        mask += 4;
                    else if (target.Tiles[x - 1, 10 + (y - 1)].CurrentLayerIndex >= layer + 1)
                        mask += 4;
                    else if ((byte)target.Tiles[x - 1, 10 + (y - 1)].Type == 0)
                        mask += 4;
                }
            }
            else
            {
                Map target = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAtNoLoad(new Point(_map.WorldQuadrant.X - 1, _map.WorldQuadrant.Y));

                if (target != null)
                {
                    if (target.Tiles[10 + (x - 1), y - 1].CurrentLayerIndex == layer)
                        mask += 4;
                    else if (target.Tiles[10 + (x - 1), y - 1].CurrentLayerIndex >= layer + 1)
                        mask += 4;
                    else if ((byte)target.Tiles[10 + (x - 1), y - 1].Type == 0)
                        mask += 4;
                }
            }
            #endregion

            if (mask > 0)
                return mask;
            else
                return -1;
        }
        #endregion

        /// <summary>
        /// Read by neighbouring tiles in CanDig and the mask methods. The setter writes the field
        /// directly, without reloading type, damage or sprite.
        /// </summary>
        public int CurrentLayerIndex
        {
            get
            {
                return _currentLayerIndex;
            }

            set
            {
                _currentLayerIndex = value;
            }
        }

        /// <summary>
        /// Maps a type to its sprite name in StaticData.CollectionData. L0_None and any value
        /// without a case fall back to l0_lava, which is why Dig can detect both unusable types
        /// with one sprite id.
        /// </summary>
        private static string TileTypeToSpriteName(Tile.TileType tileType)
        {
            switch (tileType)
            {
                case Tile.TileType.L0_LAVA:
                    {
                        return "l0_lava";
                    }

                // None reuses the lava sprite; Draw makes both nearly transparent and unrotated.
                case Tile.TileType.L0_None:
                    {
                        return "l0_lava";
                    }

                case Tile.TileType.L1_T1:
                    {
                        return "l1_t1";
                    }

                case Tile.TileType.L1_T2:
                    {
                        return "l1_t2";
                    }

                case Tile.TileType.L1_T3:
                    {
                        return "l1_t3";
                    }

                case Tile.TileType.L1_T4:
                    {
                        return "l1_t4";
                    }

                case Tile.TileType.L2_T1:
                    {
                        return "l2_t1";
                    }

                case Tile.TileType.L2_T2:
                    {
                        return "l2_t2";
                    }

                case Tile.TileType.L2_T3:
                    {
                        return "l2_t3";
                    }

                case Tile.TileType.L3_T1:
                    {
                        return "l3_t1";
                    }

                case Tile.TileType.L3_T2:
                    {
                        return "l3_t2";
                    }

                case Tile.TileType.L3_T3:
                    {
                        return "l3_t3";
                    }

                case Tile.TileType.L3_T4:
                    {
                        return "l3_t4";
                    }

                case Tile.TileType.L4_T1:
                    {
                        return "l4_t1";
                    }

                case Tile.TileType.L4_T2:
                    {
                        return "l4_t2";
                    }

                // Reached by byte values with no named member, such as one produced by NextLayer
                // from unexpected TileData.
                default:
                    {
                        return "l0_lava";
                    }
            }
        }
    }
}
