/*
 * Builds and runs a first-person grid dungeon in Unity: it turns a seeded maze into per-cell scene
 * objects, moves a camera through it one cell at a time with frame-by-frame coroutines, and keeps
 * a minimap texture, HUD counters and saved progress in step. SetupMap starts everything through
 * BuildNewMaze, which must create the cell objects (MakeMap) before saved progress is applied
 * (LoadMazeData), because restoring opened chests and beaten enemies looks those objects up.
 * Button handlers, Update and dialog callbacks share the inAction flag: moves, turns and dialogs
 * set it when they start and clear it when they finish, and while it is set most input is refused
 * and the navigation buttons are hidden. After each step or turn, HitCheck decides whether the new
 * cell starts a boss battle, a fixed-enemy battle or floor damage, and progress is written to
 * DataDungeon.root.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

namespace DD {
    public class MazeBuilder : MonoBehaviour, ICrawler {

        private const int _ARROW_OBJECT = 2;
        /// <summary>
        /// Sight distance in cells for the visibility walks; raising it activates more cell objects
        /// around the player on every step and turn.
        /// </summary>
        private const int VISIBLE_RANGE = 5;
        /// <summary>
        /// Degrees of yaw per frame used by the turn coroutines: a 90° turn takes 90 / 13 = 6
        /// frames of 15°, and a U-turn takes 14 frames (13 frames of 13° plus a last one of 11°).
        /// </summary>
        private const int _TURN_SPEED = 13;

        /// <summary>
        /// World edge length of one cell and the length of one forward step. Cell positions, wall
        /// and pillar offsets (half of it), ceiling height (5/6 of it) and the camera eye height
        /// (1/3 of it, 0.5 units) all scale with it.
        /// </summary>
        private const float movingCoeficient = 1.5f;

        // Prefab
        public EncountEnemy encountAnimation;
        public GameObject ceilingPrefab;
        public GameObject goalPrefab;
        public GameObject enemyPrefab;
        public GameObject floorPrefab;
        public GameObject wallPrefab;
        public GameObject pirrorPrefab;

        public GameObject poisonPrefab;
        public GameObject altarPrefab;
        public GameObject springPrefab;

        public GameObject goCamera;

        public GameObject[] leftButtonObject;
        public GameObject[] rightButtonObject;
        public GameObject[] forwardButtonObject;
        public GameObject[] uTurnButtonObject;
        public GameObject _goArrowGraphic;

        public UITexture mapTexture;
        public GameObject mapLayerComponent;
        public GameObject playerIndicator;
        public GameObject playerCursorSprite;
        public GameObject enemyIndicatorPrefab;

        public UITexture fullMapTexture;
        public GameObject fullMapButtonPanel;
        public GameObject _goFullMapArrow;
        public GameObject mapButtonPanel;
        
        public GameObject mapFloorPanel;
        public dd_Number _numFloor;

        public GameObject battleStage;
        public GameObject itemButton;
        public GameObject skillButton;

        public GameObject _buttonDebugBerserkMax;
        public PlayerRoll rollForUIBridge;

        public quest_map_t mapInformation;

        /// <summary>
        /// Facing as a value from 0 to 3, masked with &amp; 0x3 wherever arithmetic changes it: 0
        /// looks toward −z, 1 toward +x, 2 toward +z, 3 toward −x (see DirToVector). Adding 1 turns
        /// left, subtracting 1 turns right, and subtracting 2 turns around.
        /// </summary>
        private int currentDirection;
        /// <summary>
        /// Camera yaw and pitch in degrees that the turn coroutines start from. They are snapped to
        /// DirToEulerAngles after each move or turn, and MoveCameraForSwipe shifts them while the
        /// player drags.
        /// </summary>
        private float _VecCurrentDirectionY;
        private float _VecCurrentDirectionX;

        private MazeCell mCurrentCell;
        private IMaze mMaze;
        private GameObject goMap;
        /// <summary>
        /// Per-cell parent objects indexed [x][y]. MakeMap builds them and leaves block cells null;
        /// every visibility and encounter lookup goes through GetCellGameObject.
        /// </summary>
        private GameObject[][] goMap2d;

        /// <summary>
        /// Cell objects currently switched on around the player. AddVisibleObject only adds to it;
        /// SetVisibleObject replaces it and deactivates whatever dropped out.
        /// </summary>
        private HashSet<GameObject> visibleGameObject;

        /// <summary>
        /// Busy flag shared by input handlers, Update and dialog callbacks. While true, moves,
        /// turns, map toggling and most buttons are refused. Each path that sets it must clear it
        /// when its coroutine or dialog ends, usually through HitCheck, a dialog callback or
        /// SetInAction.
        /// </summary>
        private bool inAction;

        /// <summary>
        /// Every texture fetched by SetupMaterials; OnDestroy only logs how many there are.
        /// </summary>
        private List<Texture> loadedTextures = new List<Texture>();

        private IMazeTexture mMazeTexture;

        private bool showBigMap;
        /// <summary>
        /// Pixels per maze cell on the full-map texture, set in BuildNewMaze; for example, a
        /// 640-pixel-wide full map over a 20-cell maze gives 32.
        /// </summary>
        private float bigMapScaleX;
        private float bigMapScaleY;

        public IMazeEncount _mazeEncountInterface;

        public UISprite _spitemnumbg;

        protected GameObject goGoal;

        public dd_Number _numChara;
        public dd_Number _numItem;
        public dd_Number _numKnapsack;
        public dd_Number _numGold;
        public dd_Number _numScore;
        public GameObject _goScore;

        public GameObject _tresurePrefab_normal;
        public GameObject _tresurePrefab_gold;
        public GameObject _tresurePrefab_silvar;
        public GameObject _tresurePrefab_bronze;
        public GameObject _tresurePrefab_wood;

        public GameObject attributeIcon;



        private string TRESURE_BOX_NAME = "treasurebox";
        /// <summary>
        /// Item ids dropped by defeated formations on this floor. MakeMap resets it and DidGoalIn
        /// receives it as an array when the floor ends.
        /// </summary>
        private List<string> gotItems;

        private GameObject bossIndicator;

        private bool isBattleMode;

        public bool _isCharaTalk;
        public int _walkCount;

        public GameObject _goWaterFloor;
        public GameObject _goWaterDamageFloor;

        public TouchGuide _touchGuide;
        /// <summary>
        /// Seconds of idle time before the touch guide appears. CountMove sets it to 1 after most
        /// steps and to 4 after every third one.
        /// </summary>
        private float _guideUpdateTime = 4;

        public UIButton _buttonMenu;

        public CharaCover _charaCover;
        public CharaCoverBadState _charaCoverBadState;

        /// <summary>
        /// Template objects that MakeMap clones for every cell. They are registered in
        /// destuctiveObj and destroyed once the map is built.
        /// </summary>
        private GameObject clonePirrorPrefab;
        private GameObject cloneWallPrefab;
        private GameObject cloneFloorPrefab;
        private GameObject cloneCeilingPrefab;

        /// <summary>
        /// Floor type copied from the quest map: 1 sinks every floor tile and shows the water
        /// plane, and 2 sinks them and shows the damaging water plane. DoWalk plays a different
        /// step sound whenever the value is not 0.
        /// </summary>
        private int _floorWaterFlag;
        private string _ceilingName;

        public GameObject something;

        private bool canTurnRight;
        private bool canTurnLeft;
        /// <summary>
        /// Idle time accumulated by Update. It is reset to 0 on every frame spent busy or in
        /// battle, so the guide delay counts only uninterrupted idle time.
        /// </summary>
        private float _updateTime;

        /// <summary>
        /// Destroys the template objects registered by MapPrefabLoad. MakeMap calls it only after
        /// every cell has been cloned; calling it earlier would destroy the sources the cell
        /// Instantiate calls read from.
        /// </summary>
        private void BreakMaterials()
        {
            foreach (GameObject obj in destuctiveObj)
            {
                GameObject.Destroy(obj);
            }
        }

        /// <summary>
        /// Asks the download manager's loader for a prefab under "Maps" and instantiates it, or
        /// instantiates the built-in fallback when the loader returns null. Either way the copy
        /// takes the fallback's scale and rotation, so a downloaded model lines up like the
        /// default. The copy is recorded for BreakMaterials.
        /// </summary>
        private GameObject MapPrefabLoad(string name, GameObject fallback)
        {
            System.Func<string, string, GameObject> loader = VGDownloader.DownloadManager.GetPrefabLoader();
            GameObject baseObj = loader(name, "Maps");

            GameObject built;

            if (baseObj == null)
            {
                built = (GameObject)Instantiate(fallback);
            }
            else
            {
                built = (GameObject)Instantiate(baseObj);
            }
            destuctiveObj.Add(built);
            built.transform.localScale = fallback.transform.localScale;
            built.transform.localRotation = fallback.transform.localRotation;

            return built;
        }


        /// <summary>
        /// Template instances waiting for BreakMaterials; SetupMaterials starts a fresh list for
        /// each build.
        /// </summary>
        List<GameObject> destuctiveObj = new List<GameObject>();

        /// <summary>
        /// Prepares the four template objects (pillar, wall, floor and ceiling) with bump-mapped
        /// materials built from the quest map's texture names. Wall and floor always load their own
        /// textures. The pillar reuses the wall material object, and the ceiling reuses the floor
        /// material object, when both their texture and normal names match, so only a differing set
        /// is loaded. For example, floor "X"/"Xn" with ceiling "X"/"Xn" makes ceTexMaterial the
        /// same object as floorTexMaterial, and nothing extra is loaded.
        /// </summary>
        private void SetupMaterials ()
        {
            destuctiveObj = new List<GameObject>();

            System.Func<string, string, Texture> loader = VGDownloader.DownloadManager.GetTexture3DLoader();

            string floorTexName = DataDungeon.root._saveStartData._questMap.floor_texture;
            string floorNormalName = DataDungeon.root._saveStartData._questMap.floor_normal;
            string ceilingTexName = DataDungeon.root._saveStartData._questMap.ceiling_texture;
            string ceilingNormalName = DataDungeon.root._saveStartData._questMap.ceiling_normal;
            string wallTexName = DataDungeon.root._saveStartData._questMap.wall_texture;
            string wallNormalName = DataDungeon.root._saveStartData._questMap.wall_normal;
            string pillarTexName = DataDungeon.root._saveStartData._questMap.pillar_texture;
            string pillarNormalName = DataDungeon.root._saveStartData._questMap.pillar_normal;
            // Both names must match; a matching texture paired with a different normal map still
            // loads a separate ceiling set and material.
            bool reuseCeilingTextures = (floorTexName == ceilingTexName) && (floorNormalName == ceilingNormalName);
            bool reusePillarTextures = (wallTexName == pillarTexName) && (wallNormalName == pillarNormalName);

            Texture wallTex = loader(wallTexName, "floor_texture");
            Texture wallNormal = loader(wallNormalName, "floor_texture");
            Texture floorTex = loader(floorTexName, "floor_texture");
            Texture floorNormal = loader(floorNormalName, "floor_texture");
  
            loadedTextures.Add(wallTex);
            loadedTextures.Add(wallNormal);
            loadedTextures.Add(floorTex);
            loadedTextures.Add(floorNormal);

            // Defaults that assume reuse. The two blocks below overwrite them with separately
            // loaded textures and a new material when the names differ.
            Texture cfTex = wallTex;
            Texture cfNormal = wallNormal;
            Texture ceTex = floorTex;
            Texture ceNormal = floorNormal;

            Material floorTexMaterial = new Material(Shader.Find("Mobile/Bumped Specular"));
            Material wallTexMaterial = new Material(Shader.Find("Mobile/Bumped Specular"));

            Material cfTexMaterial = wallTexMaterial;
            Material ceTexMaterial = floorTexMaterial;

            if (reuseCeilingTextures == false)
            {
                ceTex = loader(ceilingTexName, "floor_texture");
                ceNormal = loader(ceilingNormalName, "floor_texture");
                
                loadedTextures.Add(ceTex);
                loadedTextures.Add(ceNormal);

                ceTexMaterial = new Material(Shader.Find("Mobile/Bumped Specular"));
            }

            if (reusePillarTextures == false)
            {
                cfTex = loader(pillarTexName, "floor_texture");
                cfNormal = loader(pillarNormalName, "floor_texture");

                loadedTextures.Add(cfTex);
                loadedTextures.Add(cfNormal);

                cfTexMaterial = new Material(Shader.Find("Mobile/Bumped Specular"));
            }

            _ceilingName = DataDungeon.root._saveStartData._questMap.ceiling_prefab;
            string walkName = DataDungeon.root._saveStartData._questMap.floor_prefab;
            string wallName = DataDungeon.root._saveStartData._questMap.wall_prefab;
            string fancyName = DataDungeon.root._saveStartData._questMap.pillar_prefab;

            Debug.Log("Map Prefab Names:(ceiling:" + _ceilingName + "),(floor:" + walkName + "),(wall:" + wallName + "),(pillar:" + fancyName + ")");

            clonePirrorPrefab = null;
            cloneWallPrefab = null;
            cloneFloorPrefab = null;
            cloneCeilingPrefab = null;

            // Each call produces a live scene instance that serves only as a clone source for
            // MakeMap.
            clonePirrorPrefab = MapPrefabLoad(fancyName, pirrorPrefab);
            cloneWallPrefab = MapPrefabLoad(wallName, wallPrefab);
            cloneFloorPrefab = MapPrefabLoad(walkName, floorPrefab);
            cloneCeilingPrefab = MapPrefabLoad(_ceilingName, ceilingPrefab);

            // Textures are assigned after the reuse decision, so a shared material receives the
            // same pair twice and both names resolve to one look.
            wallTexMaterial.mainTexture = wallTex;
            wallTexMaterial.SetTexture("_BumpMap", wallNormal);
            floorTexMaterial.mainTexture = floorTex;
            floorTexMaterial.SetTexture("_BumpMap", floorNormal);
            cfTexMaterial.mainTexture = cfTex;
            cfTexMaterial.SetTexture("_BumpMap", cfNormal);
            ceTexMaterial.mainTexture = ceTex;
            ceTexMaterial.SetTexture("_BumpMap", ceNormal);

            // Materials are set on the templates, so every cell copy that MakeMap instantiates
            // from them renders with these materials.
            clonePirrorPrefab.GetComponent<MeshRenderer>().material = cfTexMaterial;
            cloneWallPrefab.GetComponent<MeshRenderer>().material = wallTexMaterial;
            cloneFloorPrefab.GetComponent<MeshRenderer>().material = floorTexMaterial;
            cloneCeilingPrefab.GetComponent<MeshRenderer>().material = ceTexMaterial;
        }

        /// <summary>
        /// Creates the scene for the whole maze under a new root object with the given name and
        /// returns it. It first builds the templates and resets the walk counters, HUD score and
        /// gotItems. Each non-block cell then gets a parent object at its grid position, carrying a
        /// floor, an optional ceiling, walls, corner pillars and any goal, enemy, treasure, altar
        /// or spring model. Every cell parent is left inactive; the visibility methods switch on
        /// only the cells near the player.
        /// </summary>
        private GameObject MakeMap(string name) {
            SetupMaterials();

            _isCharaTalk = false;
            _walkCount = 0;
            UpdateItemNum();
            _numScore.UpdateNumber("0",dd_Number.NumberColor.TRESURE_ORANGE,false);

            gotItems = new List<string>();

            int w = mMaze.width;
            int h = mMaze.height;
            goMap2d = new GameObject[w][];

            GameObject goMapStage = new GameObject();
            goGoal = null;

            goMapStage.name = name;
            goMapStage.transform.parent = null;
            goMapStage.transform.localPosition = Vector3.zero;

            // Both water planes start hidden. Only a cell with gimmickType 3 or the floor-wide
            // _floorWaterFlag below switches one on, and it then stays on for the rest of the
            // build.
            _goWaterFloor.SetActive(false);
            _goWaterDamageFloor.SetActive(false);
            _floorWaterFlag = DataDungeon.root._saveStartData._questMap.floor_type;

            for (int x = 0; x < w ; ++x) {
                goMap2d[x] = new GameObject[h];
                for (int y = 0; y < h ; ++y) {
                    MazeCell cell = mMaze[x,y];
                    if (cell.isBlock) {
                        continue;
                    }

                    // fod and fac come from the cell's first open side. fac sets the rotation of
                    // the treasure, altar and spring models, and fod is written into the altar
                    // object's name.
                    int fod = cell.FirstOpenDirection();
                    float fac = cell.FirstOpenAngle4UnityAxis();

                    // Centres the maze on the origin. With w = 10: x = 0 gives 1.5 × (0 − 5) −
                    // 0.75 = −8.25, and x = 9 gives 5.25, so neighbouring cells lie 1.5 apart.
                    // BuildNewMaze and MapPosUpdate use the same formula, so changing it here
                    // means changing it there too.
                    Vector3 ps = new Vector3(movingCoeficient * (x-w * 0.5f) - movingCoeficient * 0.5f, 0,  movingCoeficient * (y-h * 0.5f) - movingCoeficient * 0.5f);

                    GameObject lfgo = new GameObject();
                    goMap2d[x][y] = lfgo;
                    lfgo.name = "Block:" + x + "," + y;
                    lfgo.transform.parent = goMapStage.transform;
                    lfgo.transform.localPosition = ps;

                    // The goal cell gets the goal model instead of any fixed enemy. The instance
                    // is kept in bossIndicator so that HitCheck can play the encounter on it and
                    // hide it before the boss fight.
                    if(mMaze.endPosX == x && mMaze.endPosY == y ) {
                        goGoal = lfgo;
                        GameObject bossIndicator = GameObject.Instantiate(goalPrefab) as GameObject;
                        this.bossIndicator = bossIndicator;
                        bossIndicator.name = "GOAL" ;
                        bossIndicator.transform.parent = lfgo.transform;
                        bossIndicator.transform.localPosition = Vector3.up * (movingCoeficient / 3.0f);
                    } else {
                        // The enemy model must be named "ENEMY", because HitCheck and LoadMazeData
                        // find it by that child name.
                        if(cell.IsFixedEnemy()) {
                            GameObject enemy = GameObject.Instantiate(enemyPrefab) as GameObject;
                            enemy.name = "ENEMY";
                            enemy.transform.parent = lfgo.transform;
                            enemy.transform.localPosition = Vector3.up * 0.3f;
                            enemy.transform.localScale = Vector3.one * 0.5f;
                        }
                    }

                    // A ceiling prefab name of "empty" leaves every cell open at the top.
                    if (_ceilingName != "empty")
                    {
                        GameObject ceilingGO = GameObject.Instantiate(cloneCeilingPrefab) as GameObject;
                        ceilingGO.name = "ceiling;" + x + "," + y;
                        ceilingGO.transform.parent = lfgo.transform;
                        ceilingGO.transform.localEulerAngles = new Vector3(90, 0, 0);
                        ceilingGO.transform.localPosition = new Vector3(0, movingCoeficient * (5.0f / 6.0f), 0);
                    }

                    GameObject floorGO = GameObject.Instantiate(cloneFloorPrefab) as GameObject;
                    floorGO.name = "floor;" + x + "," + y;
                    floorGO.transform.parent = lfgo.transform;
                    floorGO.transform.localPosition = Vector3.zero;

                    // Cells with gimmickType 3 sink their floor by 0.1 so the damaging water plane
                    // shows above it. HitCheck deals damage on these cells.
                    if( cell.gimmickType == 3) {
                        floorGO.transform.localPosition = new Vector3(0, -0.1f * (movingCoeficient / 1.5f), 0);
                        _goWaterDamageFloor.SetActive(true);
                    }
                    
                    // A floor-wide water type sinks every tile by the same 0.1 and switches on the
                    // matching plane.
                    if( _floorWaterFlag == 1 )
                    {
                        floorGO.transform.localPosition = new Vector3(0, -0.1f * (movingCoeficient / 1.5f), 0);
                        _goWaterFloor.SetActive(true);
                    }
                    if (_floorWaterFlag == 2)
                    {
                        floorGO.transform.localPosition = new Vector3(0, -0.1f * (movingCoeficient / 1.5f), 0);
                        _goWaterDamageFloor.SetActive(true);
                    }

                    // Pillars sit on the cell corners, half a cell along each axis. "South"
                    // corners lie toward +z and "North" corners toward −z, matching the wall
                    // placement below.
                    if (cell.hasSouthEastPirror) {
                        GameObject secGO = GameObject.Instantiate(clonePirrorPrefab) as GameObject;
                        secGO.name = "SEPirror" + x + "," + y;
                        secGO.transform.parent = lfgo.transform;
                        secGO.transform.localPosition = Vector3.forward * movingCoeficient * 0.5f + Vector3.right * movingCoeficient * 0.5f;
                    }
                    if (cell.hasSouthWestPirror) {
                        GameObject swcGO = GameObject.Instantiate(clonePirrorPrefab) as GameObject;
                        swcGO.name = "SWPirror" + x + "," + y;
                        swcGO.transform.parent = lfgo.transform;
                        swcGO.transform.localPosition = Vector3.forward * movingCoeficient * 0.5f + Vector3.left * movingCoeficient * 0.5f;
                    }
                    if (cell.hasNorthEastPirror) {
                        GameObject necGO = GameObject.Instantiate(clonePirrorPrefab) as GameObject;
                        necGO.name = "NEPirror" + x + "," + y;
                        necGO.transform.parent = lfgo.transform;
                        necGO.transform.localPosition = Vector3.back * movingCoeficient * 0.5f + Vector3.right * movingCoeficient * 0.5f;
                    }
                    if (cell.hasNorthWestPirror) {
                        GameObject nwcGO = GameObject.Instantiate(clonePirrorPrefab) as GameObject;
                        nwcGO.name = "NWPirror" + x + "," + y;
                        nwcGO.transform.parent = lfgo.transform;
                        nwcGO.transform.localPosition = Vector3.back * movingCoeficient * 0.5f + Vector3.left * movingCoeficient * 0.5f;
                    }
                    // Walls sit half a cell from the centre on their side: hasSouthWall toward +z,
                    // hasNorthWall toward −z, hasEastWall toward +x and hasWestWall toward −x.
                    if (cell.hasSouthWall) {
                        GameObject swGO = GameObject.Instantiate(cloneWallPrefab) as GameObject;
                        swGO.name = "southWall";
                        swGO.transform.parent = lfgo.transform;
                        swGO.transform.localPosition = Vector3.forward * movingCoeficient * 0.5f;
                    }
                    if (cell.hasEastWall) {
                        GameObject ewGO = GameObject.Instantiate(cloneWallPrefab) as GameObject;
                        ewGO.name = "eastWall";
                        ewGO.transform.parent = lfgo.transform;
                        ewGO.transform.localPosition = Vector3.right * movingCoeficient * 0.5f;
                        // The template's own x angle is kept, while its y and z angles are set to
                        // 0.
                        ewGO.transform.localEulerAngles = new Vector3(ewGO.transform.localEulerAngles.x, 0, 0);
                    }
                    if (cell.hasWestWall) {
                        GameObject wwGO = GameObject.Instantiate(cloneWallPrefab) as GameObject;
                        wwGO.name = "westWall";
                        wwGO.transform.parent = lfgo.transform;
                        wwGO.transform.localPosition = Vector3.left * movingCoeficient * 0.5f;
                        wwGO.transform.localEulerAngles = new Vector3(wwGO.transform.localEulerAngles.x, 0, 0);
                    }
                    if (cell.hasNorthWall) {
                        GameObject nwGO = GameObject.Instantiate(cloneWallPrefab) as GameObject;
                        nwGO.name = "southWall";
                        nwGO.transform.parent = lfgo.transform;
                        nwGO.transform.localPosition = Vector3.back * movingCoeficient * 0.5f;
                    }

                    // The chest model is chosen by the cell's graphic id: 4 normal, 5 wood, 6
                    // bronze, 7 _tresurePrefab_silvar and 8 gold; any other id keeps the normal
                    // chest. It is named TRESURE_BOX_NAME because the opening code looks up
                    // "treasurebox/woodenchest_small" beneath the cell.
                    if( cell.IsTreasure() ) {

                        GameObject _tresureObj = _tresurePrefab_normal;
                        switch (cell.GetGraID())
                        {
                            case 4:
                                _tresureObj = _tresurePrefab_normal;
                            break;
                            case 5:
                                _tresureObj = _tresurePrefab_wood;
                            break;
                            case 6:
                                _tresureObj = _tresurePrefab_bronze;
                            break;
                            case 7:
                                _tresureObj = _tresurePrefab_silvar;
                            break;
                            case 8:
                                _tresureObj = _tresurePrefab_gold;
                            break;
                        }
                        GameObject tresureGO = GameObject.Instantiate(_tresureObj) as GameObject;
                        tresureGO.name = TRESURE_BOX_NAME;
                        tresureGO.transform.parent = lfgo.transform;
                        tresureGO.transform.localPosition = Vector3.zero;
                        // The chest is rotated to fac − 90 degrees, while altars and springs below
                        // use fac + 180.
                        tresureGO.transform.localEulerAngles = Vector3.up * ( fac - 90);
                    }
                    // gimmickType 1 places altarPrefab and gimmickType 2 places springPrefab. Both
                    // get the same "Altar" name pattern and rotation.
                    if(cell.gimmickType == 1) {
                        GameObject altar = GameObject.Instantiate(altarPrefab) as GameObject;
                        altar.name = "Altar" + cell.wallBits + ":" + fod;
                        altar.transform.parent = lfgo.transform;
                        altar.transform.localPosition = Vector3.zero;
                        altar.transform.localEulerAngles = Vector3.up * ( fac + 180 );
                    }
                    if(cell.gimmickType == 2) {
                        GameObject altar = GameObject.Instantiate(springPrefab) as GameObject;
                        altar.name = "Altar" + cell.wallBits + ":" + fod;
                        altar.transform.parent = lfgo.transform;
                        altar.transform.localPosition = Vector3.zero;
                        altar.transform.localEulerAngles = Vector3.up * ( fac + 180 );
                    }
                    // The cell starts hidden; only cells reached by the visibility walks are
                    // activated, which keeps the number of active objects small.
                    lfgo.SetActive (false);
                }

            }

            // The templates are no longer needed once every cell has its own copies.
            BreakMaterials();

            return goMapStage;
        }

        /// <summary>
        /// Camera yaw for each direction: 0 → 180°, 1 → 90°, 2 → 0°, 3 → 270°. This agrees with
        /// DirToVector, where 0 faces −z and 2 faces +z. Only the low two bits count, so 4 maps
        /// like 0 and −1 maps like 3.
        /// </summary>
        private Vector3 DirToEulerAngles (int dir)
        {
            switch ( dir & 0x3 ) {
            case 0:
                return new Vector3 (0, 180, 0);
            case 2:
                return new Vector3 (0, 0, 0);
            case 1:
                return new Vector3 (0, 90, 0);
            default:
                return new Vector3 (0, 270, 0);
            }
        }

        /// <summary>
        /// Rotation of the minimap arrow about z for the same four directions: 0 → 0°, 1 → 90°, 2 →
        /// 180°, 3 → 270°.
        /// </summary>
        private Vector3 DirToEulerAngles2D (int dir)
        {
            switch ( dir & 0x3 ) {
            case 0:
                return new Vector3 (0, 0, 0);
            case 2:
                return new Vector3 (0, 0, 180);
            case 1:
                return new Vector3 (0, 0, 90);
            default:
                return new Vector3 (0, 0, 270);
            }
        }

        /// <summary>
        /// World step vector for a direction; DoForward adds one seventh of a cell along it to the
        /// camera on each frame.
        /// </summary>
        private Vector3 DirToVector (int dir)
        {
            switch ( dir & 0x3 ) {
            case 0:
                return Vector3.back;
            case 2:
                return Vector3.forward;
            case 1:
                return Vector3.right;
            default:
                return Vector3.left;
            }
        }

        private GameObject GetCellGameObject (MazeCell cell)
        {
            return goMap2d [cell.addressX] [cell.addressY];
        }

        /// <summary>
        /// Activates the cells seen when looking along direction, without hiding anything, so it
        /// can run before an animation and have the destination view ready while the camera moves.
        /// It walks up to VISIBLE_RANGE cells forward. At each cell it adds that cell, each open
        /// side neighbour (f = direction + 1, b = direction − 1) and the cell one step further
        /// forward from that neighbour. It stops at the first wall ahead.
        /// </summary>
        private void AddVisibleObject (MazeCell cell, int direction)
        {

            int f = direction + 1 & 0x3;
            int b = direction - 1 & 0x3;

            for (int i = 0 ; i < VISIBLE_RANGE; i++) {
                visibleGameObject.Add(GetCellGameObject(cell));
                if (!cell.hasWall(f)) {
                    MazeCell cf = cell.nextCell(f);
                    visibleGameObject.Add(GetCellGameObject(cf));
                    if (!cf.hasWall(direction)) {
                        visibleGameObject.Add(GetCellGameObject(cf.nextCell(direction)));
                    }
                }
                if (!cell.hasWall(b)) {
                    MazeCell cb = cell.nextCell(b);
                    visibleGameObject.Add(GetCellGameObject(cb));
                    if (!cb.hasWall(direction)) {
                        visibleGameObject.Add(GetCellGameObject(cb.nextCell(direction)));
                    }
                }
                if (cell.hasWall(direction)) {
                    break;
                }
                cell = cell.nextCell(direction);
            }

            // Only inactive objects are switched on. The set keeps growing until the next
            // SetVisibleObject rebuilds it.
            foreach(GameObject go in visibleGameObject) {
                if (!go.activeSelf) {
                    go.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Rebuilds the visible set for a standing position: up to VISIBLE_RANGE cells to the left,
        /// to the right and behind, then up to VISIBLE_RANGE cells forward with one cell peeked to
        /// each side at every step. Objects in the old set but not the new one are deactivated, and
        /// then every new one is activated. For example, in a walled corridor with two open cells
        /// ahead, the forward part holds the current cell and those two cells.
        /// </summary>
        private void SetVisibleObject (MazeCell cell, int direction)
        {
            HashSet<GameObject> oldVisibleGameObject = visibleGameObject;
            visibleGameObject = new HashSet<GameObject> ();

            int dirF = direction + 1 & 0x3;
            int dirB = direction - 1 & 0x3;
            // dirBR is the direction behind the player. All three side walks start from the
            // player's own cell.
            int dirBR = (direction - 2) & 0x3;

            int eyeSight = VISIBLE_RANGE;

            SetVisibleObjectOneDirection (cell, dirF, visibleGameObject, eyeSight);
            SetVisibleObjectOneDirection (cell, dirB, visibleGameObject, eyeSight);
            SetVisibleObjectOneDirection (cell, dirBR, visibleGameObject, eyeSight);

            for (int i = 0; i < eyeSight; i++) {
                visibleGameObject.Add (GetCellGameObject (cell));
                if (cell.hasWall (direction)) {
                    break;
                }
                cell = cell.nextCell (direction);
                SetVisibleObjectOneDirection (cell, dirF, visibleGameObject, 1);
                SetVisibleObjectOneDirection (cell, dirB, visibleGameObject, 1);
            }

            // After this loop, oldVisibleGameObject holds only the objects that left view.
            foreach (GameObject go in visibleGameObject) {
                if (oldVisibleGameObject.Contains (go)) {
                    oldVisibleGameObject.Remove (go);
                }
            }

            foreach (GameObject gone in oldVisibleGameObject) {
                gone.SetActive (false);
            }
            foreach (GameObject gono in visibleGameObject) {
                gono.SetActive (true);
            }
        }


        /// <summary>
        /// Walks up to count cells along direction from cell, stopping before a wall, and adds each
        /// cell it enters. On the first step only, it also adds the open neighbours to either side
        /// of that cell. Those side cells go into the visibleGameObject field rather than the
        /// visibleGameObjectOne parameter; every caller here passes that field, so all results land
        /// in one set.
        /// </summary>
        private void SetVisibleObjectOneDirection (MazeCell cell, int direction, HashSet<GameObject> visibleGameObjectOne, int count)
        {
            int f = direction + 1 & 0x3;
            int b = direction - 1 & 0x3;

            for (int i = 0; i < count; i++) {
                if (cell.hasWall (direction)) {
                    break;
                }
                cell = cell.nextCell (direction);
                visibleGameObjectOne.Add (GetCellGameObject (cell));
                if (i == 0) {
                    if (!cell.hasWall (f)) {
                        MazeCell cf = cell.nextCell (f);
                        visibleGameObject.Add (GetCellGameObject (cf));
                    }
                    if (!cell.hasWall (b)) {
                        MazeCell cb = cell.nextCell (b);
                        visibleGameObject.Add (GetCellGameObject (cb));
                    }
                }
            }

        }


        /// <summary>
        /// Switches between the full map and the minimap according to showBigMap. In full-map mode
        /// the player marker is scaled by pixels-per-cell / 32 and the arrow is offset by half a
        /// cell. For example, 32 pixels per cell gives scale 1 and an offset of (16, 16). The floor
        /// number is hidden while the full map shows.
        /// </summary>
        private void SetMapMode ()
        {
            if (showBigMap) {
                fullMapButtonPanel.SetActive(true);
                
                float mag = 32.0f ;
                float xxx = bigMapScaleX / mag;
                float zzz = bigMapScaleY / mag;
                if( _goFullMapArrow != null ) {
                    playerIndicator.transform.localScale = new Vector3(xxx, zzz);
                    _goFullMapArrow.transform.localPosition = new Vector3(xxx * mag / 2, zzz * mag / 2);
                }
                mapButtonPanel.SetActive(false);
                SetFloorView(false);

            } else {
                fullMapButtonPanel.SetActive(false);
                mapButtonPanel.SetActive(true);
                SetFloorView(true);
            }
        }

        /// <summary>
        /// Shows the floor-number panel only when isview is true and _floor is not −1; a _floor of
        /// −1 keeps the panel hidden in both cases.
        /// </summary>
        private void SetFloorView(bool isview)
        {
            if (isview)
            {
                if (DataDungeon.root._saveStartData._floor != -1) // 無限ダンジョン判定
                {
                    mapFloorPanel.SetActive(true);
                }
                else
                {
                    mapFloorPanel.SetActive(false);
                }
            }
            else
            {
                mapFloorPanel.SetActive(false);
            }
        }
        /// <summary>
        /// Refused while busy or in battle, so the full map cannot open over an animation or a
        /// fight.
        /// </summary>
        public void MapToggle()
        {
            if (inAction || isBattleMode)
            {
                return;
            }
            showBigMap = !showBigMap;
            SetMapMode();
        }

        /// <summary>
        /// Drops back to the minimap; BattleMode and HideMiniMap use it.
        /// </summary>
        private void ForceChangeMiniMap()
        {
            showBigMap = false;
            SetMapMode();
        }

        /// <summary>
        /// Resets state, destroys any previous map and builds a fresh DigMaze from mapInformation's
        /// size, seeds, attributes and portal offset, so the same seeds feed the maze the same
        /// XorShift stream. The order matters: MakeMap must run before LoadMazeData, which finds
        /// objects in goMap2d. mCurrentCell must be set before LoadWellKnwonArea imports bits
        /// through it. Visibility and map mode are applied last, once the camera and the cell
        /// agree.
        /// </summary>
        private void BuildNewMaze ()
        {
            inAction = false;
            goMap2d = null;
            showBigMap = false;
            visibleGameObject = null;
            visibleGameObject = new HashSet<GameObject> ();
            if ( goMap != null ) {
                GameObject.Destroy (goMap);
            }
            DDBattle.AttackLog.Clean();

            mMaze = new DigMaze(mapInformation.width, mapInformation.height, new EVVELIA.XorShiftRnd(EVVELIA.XorShiftRnd.ConvertIntArrayToLongArray(mapInformation.rnd_seed.seeds)), mapInformation.map_attr, mapInformation.portal_offset);
            
            currentDirection = mMaze.startDirection;

            goMap = MakeMap("_Rawmap");

            LoadMazeData();
            
            SetScoreView(DataDungeon.root._saveStartData._floor != -1);
            mCurrentCell = mMaze.startCell;
            mCurrentCell.SetWellKnown ();

            // Camera eye position for the start cell, using the same centring as MakeMap and
            // raised to a third of a cell (0.5). LoadMazeData may already have replaced
            // startPosX/Y with the saved position, so a resumed floor places the camera at the
            // saved cell.
            Vector3 ps = new Vector3(movingCoeficient * (mMaze.startPosX - mMaze.width * 0.5f) - movingCoeficient * 0.5f, movingCoeficient * (1.0f/3.0f), movingCoeficient * (mMaze.startPosY - mMaze.height * 0.5f) - movingCoeficient * 0.5f);

            goCamera.transform.localPosition = ps;
            goCamera.transform.localEulerAngles = DirToEulerAngles (currentDirection);

            // The turn coroutines measure from these values, so they must match the camera's
            // starting angles.
            _VecCurrentDirectionY = goCamera.transform.localEulerAngles.y;
            _VecCurrentDirectionX = goCamera.transform.localEulerAngles.x;

            if (DataDungeon.root._saveStartData._floor != -1) // 無限ダンジョン判定
            {
                // The two MazeTexture colours differ only in alpha, 0 or 127, depending on whether
                // _floor is −1.
                mMazeTexture = new MazeTexture(mMaze, new Color32(0, 0, 0, 0)); // 無限ダンジョン 地図を簡略化する
            }
            else
            {
                mMazeTexture = new MazeTexture(mMaze, new Color32(0, 0, 0, 127));
            }
            LoadWellKnwonArea();
            int cellSize = mMazeTexture.cellSize;

            Texture2D tex = mMazeTexture.ShowForward (mCurrentCell, currentDirection, 4);
            mapTexture.mainTexture = tex;
            // The minimap is sized at cellSize pixels per maze cell; MapPosUpdate relies on this
            // when it scrolls the map.
            mapTexture.width = mMaze.width * cellSize;
            mapTexture.height = mMaze.height * cellSize;

            fullMapTexture.mainTexture = tex;
            // Pixels per maze cell on the full map; for example, a 640 × 640 full map over a 20 ×
            // 20 maze gives 32 on both axes.
            bigMapScaleX = (float)fullMapTexture.width / (float)mMaze.width;
            bigMapScaleY = (float)fullMapTexture.height / (float)mMaze.height;
            playerIndicator.transform.localEulerAngles = playerCursorSprite.transform.localEulerAngles = DirToEulerAngles2D (currentDirection);
            // Full-map marker position relative to the map centre. With 32 pixels per cell in a 20
            // × 20 maze, cell (3, 15) lands at (32 × (3 − 10), 32 × (15 − 10)) = (−224, 160).
            // DoForward uses the same formula.
            Vector3 fullMapArrowPos = new Vector3(bigMapScaleX * (mCurrentCell.addressX - mMaze.width * 0.5f), bigMapScaleY * -(mMaze.height * 0.5f - mCurrentCell.addressY), 0);
            playerIndicator.transform.localPosition = fullMapArrowPos;
            
            if(DataDungeon.root._saveStartData._floor == -1) // totukiri dungeon
            {
                _spitemnumbg.spriteName = "battle_drop_sitaji";
            }
            else  // mugen
            {
                _spitemnumbg.spriteName = "mugen_drop_sitaji";
            }
            _numFloor.UpdateNumber(DataDungeon.root._saveStartData._floor.ToString(),dd_Number.NumberColor.FLOOR,false);
            _numFloor.UpdateDepth(15);

            MapPosUpdate ();
            SetVisibleObject (mCurrentCell, currentDirection);
            SetMapMode();
        }

        /// <summary>
        /// Restores explored cells from the saved bits through mCurrentCell and redraws the known
        /// area. With no saved bits, nothing is restored and the map starts unexplored.
        /// </summary>
        private void LoadWellKnwonArea()
        {
            if( DataDungeon.root._saveProgressData._wellKnownBits != null ) {
                mCurrentCell.ImportWellknownBits(DataDungeon.root._saveProgressData._wellKnownBits);
                mMazeTexture.BuildWellKnownMaze ();
            }
        }

        
        /// <summary>
        /// Applies saved progress to the freshly built maze. A saved position is used only when x,
        /// y and direction all differ from −1. In _mapAttrCount, −1 marks a consumed cell: its
        /// fixed-enemy model is removed or its chest is shown opened, and the cell is marked
        /// unused. Any other value is copied into map_export_list_index. Without saved counts, a
        /// width × height array of zeros is created. Finally, the saved score list and the quest
        /// map's enemy score correction are applied.
        /// </summary>
        private void LoadMazeData ()
        {
            if (DataDungeon.root._saveProgressData._mapPosX != -1 && DataDungeon.root._saveProgressData._mapPosY != -1 && DataDungeon.root._saveProgressData._mapDir != -1) {
                mMaze.startPosX = DataDungeon.root._saveProgressData._mapPosX;
                mMaze.startPosY = DataDungeon.root._saveProgressData._mapPosY;
                currentDirection = DataDungeon.root._saveProgressData._mapDir;
            }

            if( DataDungeon.root._saveProgressData._mapAttrCount != null ) {
                for (int x = 0; x < mapInformation.width ; x++ ) {
                    for(int y = 0; y < mapInformation.height ; y++ ) {
                        int index = DataDungeon.root._saveProgressData._mapAttrCount[x][y];
                        
                        if(index == -1) {
                            if( mMaze[x,y].IsFixedEnemy() ) {
                                Transform child = GetCellGameObject(mMaze[x,y]).transform.Find("ENEMY");
                                if( child != null ) {
                                    GameObject.Destroy(child.gameObject);
                                    
                                }
                                mMaze[x,y].AddUnusePos();
                            } else if(mMaze[x,y].IsTreasure()) {
                                GameObject cellObj = GetCellGameObject(mMaze[x,y]);
                                Transform child = cellObj.transform.Find( TRESURE_BOX_NAME + "/woodenchest_small");
                                if( child != null ) {
                                    // The cell is activated so the chest's Animator can run the
                                    // open trigger. The next SetVisibleObject hides the cell again
                                    // if it is out of view.
                                    cellObj.SetActive(true);
                                    Animator anim = child.GetComponent<Animator>();
                                    anim.SetTrigger ("OpenFlag");
                                }
                                mMaze[x,y].AddUnusePos();
                                // Opened chests store index 1 in the cell instead of the −1
                                // marker.
                                mMaze[x,y].map_export_list_index = 1;
                            } else {
                            }
                        } else {
                            mMaze[x,y].map_export_list_index = (uint)index;
                        }
                    }
                }
            } else {
                DataDungeon.root._saveProgressData._mapAttrCount = new int[mapInformation.width][];
                for (int x = 0; x < mapInformation.width ; x++ ) {
                    DataDungeon.root._saveProgressData._mapAttrCount[x] = new int[mapInformation.height];
                }
            }
            DataDungeon.root._dungeonScore.SetDungeonScore(DataDungeon.root._saveProgressData._scoreList);
            _numScore.UpdateNumber(DataDungeon.root._dungeonScore.GetSumScore().ToString(),dd_Number.NumberColor.TRESURE_ORANGE,false);
            DataDungeon.root._dungeonScore.SetScoreRate(DataDungeon.root._saveStartData._questMap.enemy_score_correction);
        }

        
        private void EnemyAction ()
        {
        }

        /// <summary>
        /// Scrolls the minimap layer so the camera's cell sits at a fixed point. Converting back
        /// from world space, camera x of 1.5 × (x − w/2) − 0.75 gives x − 0.5 cells, so the offset
        /// is −(x + 0.5) × cellSize; for example, cellSize 4 and cell x = 3 give −14. The y offset
        /// is measured down from the map height in the same way. Update calls it every frame while
        /// busy, so the map follows the camera during moves.
        /// </summary>
        private void MapPosUpdate ()
        {
            int cellSize = mMazeTexture.cellSize;
            Vector3 p0 = new Vector3 (
                        -(goCamera.transform.localPosition.x / movingCoeficient + mMaze.width * 0.5f) * cellSize - cellSize,
                        mapTexture.height - ( goCamera.transform.localPosition.z / movingCoeficient + mMaze.height * 0.5f) * cellSize - cellSize,
                        0);
            mapLayerComponent.transform.localPosition = p0;
        }



        /// <summary>
        /// Falls back to the root "Main Camera" object when none was assigned in the inspector.
        /// </summary>
        private void Start ()
        {
            if (goCamera == null) {
                goCamera = GameObject.Find ("/Main Camera");
            }
        }

        /// <summary>
        /// Entry point for a floor. It stores the map, builds everything and closes the character
        /// cover in 0.1 s. Unless the tutorial phase is 9999, it also registers this builder with
        /// the tutorial controller.
        /// </summary>
        public void SetupMap (quest_map_t map)
        {
            mapInformation = map;
            BuildNewMaze ();
            _charaCover.Close(0.1f);
            if (EVVELIA.RootController.root.tutorialController.GetPhase() != 9999)
            {
                EVVELIA.RootController.root.tutorialController.SetMazeBuilder(this);
            }
        }

        // ReSharper disable once UnusedMember.Local
        private void Update ()
        {
            // 表示物理位置情報更新
            if(inAction || isBattleMode ) {
                
                // While busy or in battle, the minimap follows the camera every frame, and the
                // navigation buttons, arrow graphic and touch guide are hidden. _updateTime
                // restarts at 0, so the guide delay counts only idle time.
                MapPosUpdate() ;
                
                for (int i = 0; i < 2; ++i)
                {
                    forwardButtonObject[i].SetActive(false);
                    leftButtonObject[i].SetActive(false);
                    rightButtonObject[i].SetActive(false);
                    uTurnButtonObject[i].SetActive(false);
                }
                _goArrowGraphic.SetActive(false);
                _touchGuide.NotUse();
                _touchGuide.gameObject.SetActive(false);

                if(isBattleMode ) {
                    itemButton.SetActive(false);
                    skillButton.SetActive(false);
                }

                _buttonDebugBerserkMax.SetActive(true);

                canTurnRight = false;
                canTurnLeft = false;
                _updateTime = 0;
                // Spot tutorial 11 disables the menu button in both states. Otherwise the button
                // works in battle but not during a non-battle action, and it is always enabled
                // when idle.
                if (EVVELIA.RootController.root.tutorialController.GetSpotTutorial() == 11)
                {
                    _buttonMenu.isEnabled = false;
                }
                else
                {
                    _buttonMenu.isEnabled = isBattleMode;
                }

            } else {
                
                if (EVVELIA.RootController.root.tutorialController.GetSpotTutorial() == 11)
                {
                    _buttonMenu.isEnabled = false;
                }
                else
                {
                    _buttonMenu.isEnabled = true;
                }
                itemButton.SetActive(true);
                skillButton.SetActive(true);
                _buttonDebugBerserkMax.SetActive(false);
                
                // UI操作（にょきにょき）
                ForwardPath fp = new ForwardPath(mCurrentCell, currentDirection);

                // The forward, left and right buttons follow the open sides of the current cell,
                // and the U-turn button appears only when all three are blocked. Entries 0 and 1
                // of each array are set alike.
                for(int i = 0; i < 2; ++i ) {
                    forwardButtonObject[i].SetActive(fp.canForward);
                    leftButtonObject[i].SetActive(fp.canLeft);
                    rightButtonObject[i].SetActive(fp.canRight);
                    if (!fp.canForward && !fp.canLeft && !fp.canRight)
                    {
                        uTurnButtonObject[i].SetActive(true);
                    }
                    else
                    {
                        uTurnButtonObject[i].SetActive(false);
                    }
                }

                _updateTime += Time.deltaTime;
                // Once the player has been idle longer than _guideUpdateTime, the guide appears
                // and its type is set again every frame until the next action resets the timer.
                // Forward is suggested only when the cell ahead does not report IsTreasureEmpty.
                // Otherwise the suggestion is left and right together, one side, or a U-turn when
                // only the back is open.
                if( _updateTime > _guideUpdateTime ) {
                    _goArrowGraphic.SetActive(true);
                    _mazeEncountInterface.DestroyScenarioPlayerSmall();
                    _touchGuide.gameObject.SetActive(true);
                    
                    MazeCell nextCell = mCurrentCell.nextCell(currentDirection);
                    if(!nextCell.IsTreasureEmpty() ) {
                        if ( fp.canForward ) {
                            _touchGuide.SetTouchGuide(TouchGuide.TYPE.FORWARD);
                        } else if ( fp.canLeft && fp.canRight ) {
                            _touchGuide.SetTouchGuide(TouchGuide.TYPE.LEFT_RIGHT);
                        } else if ( fp.canLeft && !fp.canRight ) {
                            _touchGuide.SetTouchGuide(TouchGuide.TYPE.LEFT);
                        } else if ( !fp.canLeft && fp.canRight ) {
                            _touchGuide.SetTouchGuide(TouchGuide.TYPE.RIGHT);
                        } else if( !fp.canLeft && !fp.canRight && fp.canBack ) {
                            _touchGuide.SetTouchGuide(TouchGuide.TYPE.U_TURN);
                        }
                    } else {
                        if ( fp.canLeft && fp.canRight ) {
                            _touchGuide.SetTouchGuide(TouchGuide.TYPE.LEFT_RIGHT);
                        } else if ( fp.canLeft && !fp.canRight ) {
                            _touchGuide.SetTouchGuide(TouchGuide.TYPE.LEFT);
                        } else if ( !fp.canLeft && fp.canRight ) {
                            _touchGuide.SetTouchGuide(TouchGuide.TYPE.RIGHT);
                        } else if( !fp.canLeft && !fp.canRight && fp.canBack  ) {
                            _touchGuide.SetTouchGuide(TouchGuide.TYPE.U_TURN);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Coroutine for one forward step. If the cell ahead has no forward exit and exactly one of
        /// left or right open, the step also turns into that opening, so corridors bend
        /// automatically. The camera moves over 7 frames; with rot = −90, each frame yaws by −90 /
        /// 7 = −12 (integer division), 84° in total, and the final snap to DirToEulerAngles covers
        /// the remaining 6°. Position, direction and save data are updated only after the
        /// animation.
        /// </summary>
        private IEnumerator DoForward ()
        {
            EnemyAction();

            MazeCell nextCell = mCurrentCell.nextCell(currentDirection);
            int nextDirection = currentDirection;

            ForwardPath fp = new ForwardPath(nextCell, currentDirection);
            int rot = 0;

            if( !fp.canForward ) {
                if (fp.cnt == 1 && fp.canLeft)
                {
                    nextDirection = currentDirection + 1 & 0x3;
                    rot = -90;
                } else if ( fp.cnt == 1 && fp.canRight ) {
                    nextDirection = currentDirection - 1 & 0x3;
                    rot = 90;
                }
            }

            // Cells around the destination are switched on before moving, so nothing pops in
            // during the animation. SetVisibleObject trims the set after arrival.
            AddVisibleObject(nextCell, nextDirection);

            nextCell.SetWellKnown();
            mMazeTexture.ShowForward (nextCell, nextDirection, 4);

            int count = 7;
            int rdir = rot / count;
            float moveLength = movingCoeficient;
            // On the goal cell the camera advances only 1 unit of the 1.5-unit step, stopping half
            // a unit short of the goal cell's centre.
            if( nextCell == mMaze.goalCell ) {
                moveLength = 1;
            }
            float move = moveLength/ count;

            // Computed from the destination now, but applied to the marker only after the
            // animation.
            Vector3 fullMapArrowPos = new Vector3(bigMapScaleX * (nextCell.addressX - mMaze.width * 0.5f), bigMapScaleY * -(mMaze.height * 0.5f - nextCell.addressY), 0);
            for (int i = 0; i < count ; i++) {
                goCamera.transform.localPosition += DirToVector (currentDirection) * move;
                goCamera.transform.localEulerAngles += Vector3.up * rdir;
                yield return null;
            }

            mCurrentCell = nextCell;
            currentDirection = nextDirection;

            // SaveNowCell runs before HitCheck, so the saved position is the destination even if
            // an encounter starts there.
            SaveNowCell ( mCurrentCell, currentDirection );

            Vector3 vecNextDirection = DirToEulerAngles (nextDirection);
            goCamera.transform.localEulerAngles = vecNextDirection;
            _VecCurrentDirectionY = vecNextDirection.y;
            _VecCurrentDirectionX = vecNextDirection.x;

            playerIndicator.transform.localEulerAngles = playerCursorSprite.transform.localEulerAngles = DirToEulerAngles2D (currentDirection);
            playerIndicator.transform.localPosition = fullMapArrowPos;

            SetVisibleObject (mCurrentCell, currentDirection);

            // HitCheck clears inAction first, so walking becomes possible again here unless it
            // starts an event.
            HitCheck();

            // チュートリアル発動
            if (EVVELIA.RootController.root.tutorialController.GetPhase() == 500)
            {
                Debug.Log ("mCurrentCell.addressX:" + mCurrentCell.addressX + " mCurrentCell.addressY:" + mCurrentCell.addressY);
                // In tutorial phase 500, reaching (2, 1) at step 0 or (2, 2) at step 2 advances
                // the tutorial. Reaching (0, 0) locks input until the forced text ends and
                // TutorialScenarioWaitEnd clears inAction.
                if (EVVELIA.RootController.root.tutorialController.GetStep() == 0 && mCurrentCell.addressX == 2 && mCurrentCell.addressY == 1)
                {
                    EVVELIA.RootController.root.tutorialController.NextTutorial();
                }
                if (EVVELIA.RootController.root.tutorialController.GetStep() == 2 && mCurrentCell.addressX == 2 && mCurrentCell.addressY == 2)
                {
                    EVVELIA.RootController.root.tutorialController.NextTutorial();
                }
                if (mCurrentCell.addressX == 0 && mCurrentCell.addressY == 0)
                {
                    inAction = true;
                    EVVELIA.RootController.root.tutorialController.ForceTutorialText(200073, TutorialScenarioWaitEnd);
                }
            }
        }

        private void TutorialScenarioWaitEnd(string result)
        {
            inAction = false;
        }

        /// <summary>
        /// Records position and facing in progress data in memory; the file is written only when
        /// something calls SaveProgressQuestDataCacheFile.
        /// </summary>
        private void SaveNowCell(MazeCell cell, int dir)
        {
            DataDungeon.root._saveProgressData._mapPosX = cell.addressX;
            DataDungeon.root._saveProgressData._mapPosY = cell.addressY;
            DataDungeon.root._saveProgressData._mapDir = dir;
        }

        /// <summary>
        /// Returns true when the current cell has a single exit among forward, left and right, or
        /// two of them with the back closed. cnt never counts the back, so a cell with only forward
        /// and back open (cnt 1) also returns true.
        /// </summary>
        public bool CheckCanMoveForwardOnly()
        {
            ForwardPath fp = new ForwardPath(mCurrentCell,currentDirection);

            if ( fp.cnt == 1 ) {
                return true;
            }
            else if ( fp.cnt == 2 && fp.canBack == false )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Starts DoForward unless a wall is directly ahead, and returns whether a step started.
        /// inAction is set before the coroutine starts, so further input is refused at once.
        /// </summary>
        public bool MoveForward ()
        {
            if ( mCurrentCell.hasWall(currentDirection) ) {
                return false;
            }
            inAction = true;
            StartCoroutine ("DoForward");
            return true;
        }

        /// <summary>
        /// Enters or leaves the battle presentation. It hides or shows the turn and forward
        /// buttons, forces the minimap, hides or shows its panel and the floor number, slides the
        /// attribute icon to x −190 in battle or −316 outside it over 0.3 s, and opens or closes
        /// the character cover. Leaving battle also schedules SystemGC.
        /// </summary>
        private void BattleMode(bool en)
        {
            isBattleMode = en;
            for (int i = 0; i < 2; ++i)
            {
                leftButtonObject[i].SetActive(!en);
                rightButtonObject[i].SetActive(!en);
                forwardButtonObject[i].SetActive(!en);
            }
            ForceChangeMiniMap();
            mapButtonPanel.SetActive(!en);
            SetFloorView(!en);
            float baty = attributeIcon.transform.localPosition.y;
            if (isBattleMode)
            {
                TweenPosition.Begin(attributeIcon,0.3f,new Vector3(-190f,baty,0f) );
                _charaCover.Open();
            }
            else
            {
                TweenPosition.Begin(attributeIcon,0.3f,new Vector3(-316f,baty,0f) );
                _charaCover.Close();
                StartCoroutine("SystemGC");
            }
        }

        /// <summary>
        /// Waits 0.3 s, the length of the icon tween that BattleMode has just started. It then
        /// collects garbage, lets pending finalizers run and collects again, so objects released by
        /// those finalizers are reclaimed in the same pass.
        /// </summary>
        private IEnumerator SystemGC()
        {
            yield return new WaitForSeconds(0.3f);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        public void CloseAttributeIcon()
        {
            float baty = attributeIcon.transform.localPosition.y;
            TweenPosition.Begin(attributeIcon,0.3f,new Vector3(-316f,baty,0f) );
        }

        /// <summary>
        /// Clears inAction, then reacts to the cell the player now stands on: the goal starts the
        /// boss sequence, a fixed enemy starts a normal battle, and gimmickType 3 deals floor
        /// damage. Every move and turn coroutine ends with this call, so a new kind of cell event
        /// belongs in this chain.
        /// </summary>
        private void HitCheck ()
        {
            inAction = false;
            if (mCurrentCell == mMaze.goalCell) {
                DataDungeon.root._lastBattle = true;
                BattleMode(true);

                // The boss sequence runs through nested callbacks in a fixed order: boss start,
                // the encounter animation on the goal model, the pre-boss scenario, then the
                // battle itself. The maze object is deactivated and battleStage activated just
                // before BattleStart.
                _mazeEncountInterface.StartBossBattle(delegate (string lwf)
                {
                        encountAnimation.DoEncount(GetCellGameObject(mCurrentCell), bossIndicator, 
                            delegate (EncountEnemy ea) {
                                _mazeEncountInterface.PlayBeforeBossScenario(delegate (string whoCares) {
                                    
                                    _mazeEncountInterface.ResetPlayerCamera();
                                    _goWaterDamageFloor.SetActive(false);
                                    bossIndicator.SetActive(false);

                                    EVVELIA.RootController.root.soundController.PlayBGM(mapInformation.boss_bgm);
                                    
                                    // The boss formation is the last entry of the quest map's
                                    // enemy_form array, or 0 when DATAPOOL or its quest map is
                                    // missing; for example, five forms give index 4.
                                    int bossIndex = 0;
                                    if (DATAPOOL.root != null && DATAPOOL.root.quest_map != null)
                                    {
                                        bossIndex = DATAPOOL.root.quest_map.enemy_form.Length - 1;
                                    }
                                    DDBattle.AttackLog.Encount(bossIndex);
                                    btl_formation_t form = _mazeEncountInterface.PrepareForBattle(bossIndex);
                                    
                                    gameObject.SetActive(false);
                                    battleStage.SetActive(true);

                                    // After the boss fight the regular BGM returns, and drops are
                                    // added only when requestEnemyRemove is true. The floor then
                                    // ends through DidGoalIn instead of BattleIsOver, so the maze
                                    // object stays inactive here.
                                    _mazeEncountInterface.BattleStart (delegate (bool requestEnemyRemove, bool usePortal, bool isWon) {
                                        
                                        EVVELIA.RootController.root.soundController.PlayBGM(mapInformation.bgm);
                                        
                                        // Get Item
                                        if(requestEnemyRemove == true) {
                                            if( form.opt_item_id != null ) {
                                                foreach(string i in form.opt_item_id) {
                                                    if( i != null && i.Length > 0 ) {
                                                        gotItems.Add(i);
                                                    }
                                                }
                                            }
                                        }

                                        isBattleMode = false;
                                        _mazeEncountInterface.DidGoalIn(isWon,gotItems.ToArray(),usePortal);
                                        mMazeTexture.ShowForward (mCurrentCell, currentDirection, 4);
                                    });
                                
                                });
                            }
                        );
                });
            }
            else if (mCurrentCell.IsFixedEnemy()) {
                DataDungeon.root._lastBattle = false;
                // With the tutorial no-hit flag set, stepping onto an enemy only advances the
                // tutorial; SetTutorialNoHitCheck(false) runs this check again later.
                if(isTutorialNoHitCheck)
                {
                    EVVELIA.RootController.root.tutorialController.NextTutorial();
                    return;
                }
                BattleMode(true);

                // Relies on MakeMap or SpawnEnemies having named the model "ENEMY". The formation
                // index comes from the value of the cell's first attribute object.
                GameObject encountObject = GetCellGameObject(mCurrentCell).transform.Find("ENEMY").gameObject;
                encountAnimation.DoEncount( GetCellGameObject(mCurrentCell), encountObject , delegate (EncountEnemy ea) {
                    encountObject.SetActive(false);
                    encountObject.transform.localScale = Vector3.one;
                    int fixedIndex = mCurrentCell.attr.objects[0].value;
                    DDBattle.AttackLog.Encount(fixedIndex);
                    btl_formation_t form = _mazeEncountInterface.PrepareForBattle(fixedIndex);
                    gameObject.SetActive(false);
                    battleStage.SetActive(true);
                    
                    // When requestEnemyRemove is true, the model is destroyed, the drops are added
                    // and the cell gets AddUnusePos. Otherwise the enemy model reappears. A loss
                    // while _floor is not −1 also ends the floor through DidGoalIn.
                    _mazeEncountInterface.BattleStart (delegate(bool requestEnemyRemove, bool usePortal, bool isWon) {
                        if(requestEnemyRemove == true) {
                            Destroy(encountObject);
                            // Get Item
                            if(requestEnemyRemove == true) {
                                if( form.opt_item_id != null ) {
                                    foreach(string i in form.opt_item_id) {
                                        if( i != null && i.Length > 0 ) {
                                            gotItems.Add(i);
                                        }
                                    }
                                }
                            }

                            mCurrentCell.AddUnusePos();
                        } else {
                            encountObject.SetActive(true);
                        }

                        BattleIsOver();
                        mMazeTexture.ShowForward (mCurrentCell, currentDirection, 4);
                        UpdateCharaData();

                        if (DataDungeon.root._saveStartData._floor != -1 && !isWon)
                        {
                            _mazeEncountInterface.DidGoalIn(isWon, gotItems.ToArray(), usePortal);
                        }
                    });
                });
            }else if(mCurrentCell.gimmickType == 3) {

                // Floor damage is capped at the first member's HP − 1, so a positive HP is not
                // brought to 0. For example, with HP 50, a value of 80 deals 49 and a value of 10
                // deals 10. Shake strength is damage / (HP × 0.3), which is 10 / 15 ≈ 0.67 in the
                // second case.
                PlayerRoll playerRoll = _mazeEncountInterface.GetPlayerData();
                DDBattle.BattleDeckParam deck = playerRoll.GetDeck();
                map_obj damageObj = mCurrentCell.topMapObj;
                int targetHp = deck.GetHP(0);
                int damageValue = damageObj.value >= targetHp ? targetHp - 1 : damageObj.value;
                
                deck.Damage(damageValue, 0, false);
                playerRoll.UpdateVisual();
                
                _mazeEncountInterface.ShakePlayerCamera(damageValue / (targetHp * 0.3f), 10);
            }
        }

        public bool CheckGoalCell()
        {
            return mCurrentCell == mMaze.goalCell;
        }

        /// <summary>
        /// Battle started by a chest or an altar instead of a placed model: no encounter object is
        /// animated and formation index 0 is used. It ends by clearing inAction, restoring the maze
        /// view and saving through UpdateCharaData. A loss while _floor is not −1 ends the floor.
        /// </summary>
        private void eventMonster() {
            BattleMode(true);

            encountAnimation.DoEncount( GetCellGameObject(mCurrentCell), null , delegate (EncountEnemy ea) {
                DDBattle.AttackLog.Encount(0);
                btl_formation_t form = _mazeEncountInterface.PrepareForBattle(0);
                gameObject.SetActive(false);
                battleStage.SetActive(true);
                
                _mazeEncountInterface.BattleStart (delegate(bool requestEnemyRemove, bool usePortal, bool isWon) {
                    if(requestEnemyRemove == true) {
                        // Get Item
                        if(requestEnemyRemove == true) {
                            if( form.opt_item_id != null ) {
                                foreach(string i in form.opt_item_id) {
                                    if( i != null && i.Length > 0 ) {
                                        gotItems.Add(i);
                                    }
                                }
                            }
                        }

                        mCurrentCell.AddUnusePos();
                    }
                    SetInAction(false);
                    BattleIsOver();
                    UpdateCharaData();

                    if (DataDungeon.root._saveStartData._floor != -1 && !isWon)
                    {
                        _mazeEncountInterface.DidGoalIn(isWon, gotItems.ToArray(), usePortal);
                    }
                });
            });
        }

        /// <summary>
        /// Refreshes the party-size, item and gold counters. When _floor is not −1, items read as a
        /// count followed by "/storage_num_max", and the count turns red once the knapsack is over
        /// its limit. Otherwise a plain "x" count is shown.
        /// </summary>
        public void UpdateItemNum() {

            _numChara.UpdateNumber("x" + DataKnapsack.root.GetKnapsackChara().Length.ToString() ,dd_Number.NumberColor.PARAM_YELLOW,false);
            _numChara.UpdateDepth(10);
            if(DataDungeon.root._saveStartData._floor != -1) // 無限ダンジョン判定
            {
                _numKnapsack.UpdateNumber(DataKnapsack.root.GetKnapsackItemNum().ToString() ,DataKnapsack.root.CheckItemOver() ? dd_Number.NumberColor.RED : dd_Number.NumberColor.TRESURE_ORANGE  ,false);
                _numKnapsack.UpdateDepth(10);
                _numItem.UpdateNumber("/" + DATAPOOL.root.pc.storage_num_max.ToString() ,dd_Number.NumberColor.PARAM_YELLOW,false);
                _numItem.UpdateDepth(10);
            }else {
                _numItem.UpdateNumber("x" + DataKnapsack.root.GetKnapsackItemNum().ToString() ,dd_Number.NumberColor.PARAM_YELLOW,false);
                _numItem.UpdateDepth(10);
            }
            _numGold.UpdateNumber(DataKnapsack.root.GetMoney().ToString() ,dd_Number.NumberColor.WHITE,false);
        }


        /// <summary>
        /// Opens the dialog for a chest, spring or altar in the cell ahead and sets inAction.
        /// ForwardClicked calls it before CheckCanMove, so when a dialog opens the forward step is
        /// refused and the player stays in front of the object. Empty chests, springs and altars
        /// open their dialogs too.
        /// </summary>
        public void ForwardCheck()
        {
            if (inAction )
            {
                return;
            }
            MazeCell nextCell = mCurrentCell.nextCell(currentDirection);

            
            int gimmick = nextCell.gimmickType;
            
            if (nextCell.IsTreasure() || nextCell.IsTreasureEmpty())
            {
                inAction = true;
                
                UIBridge uiBridge = new UIBridge(rollForUIBridge.playerDeck,this,nextCell);
                
                // Two callbacks are passed. The first runs when the dialog reports its event: it
                // zooms back out, then clears inAction and starts eventMonster on a monster
                // result. For other results it refreshes counters by _dialogType (0 for weapon
                // data, 1 for item data, where sd.ID 3 refreshes only gold). The second plays the
                // chest animation and sound and marks the cell unused.
                _mazeEncountInterface.OpenTresureBoxDialog(uiBridge,0,new TresureBoxCallback(delegate(TresureBoxEvent e)
                {
                    _mazeEncountInterface.ZoomOutDungeonObject(delegate(string text)
                    {
                        inAction = false;
                        
                        // Encount Monster
                        if (e == TresureBoxEvent.ENCOUNT_MONSTER)
                        {
                            eventMonster();
                        }
                    });
                    if(e != TresureBoxEvent.ENCOUNT_MONSTER)
                    {
                        switch(EVVELIA.dd_DataCommon.root._dialogType)
                        {
                            case 0:
                                weapon_t tmpGetWeaponData = EVVELIA.dd_DataCommon.root._weaponData;
                                staticdata.weapon sdWeaponData = EVVELIA.dd_DataPool.root.GetSDWeaponData(tmpGetWeaponData.weapon_id);
                                if(sdWeaponData == null)
                                {
                                    Debug.Log("sdWeaponData = null");
                                }
                                else
                                {
                                    _numItem.UpdateNumber("x" + DataKnapsack.root.GetKnapsackItemNum().ToString() ,dd_Number.NumberColor.PARAM_YELLOW,false);
                                }
                                break;
                            case 1:
                                EVVELIA.dd_DataPool.ItemData tmpGetItemData = EVVELIA.dd_DataCommon.root._itemData;
                                if(tmpGetItemData == null)
                                {
                                    Debug.Log("itemData = null");
                                }
                                else
                                {
                                    if(tmpGetItemData.sd.ID == 3)
                                    {
                                        _numGold.UpdateNumber(DataKnapsack.root.GetMoney().ToString() ,dd_Number.NumberColor.WHITE,false);
                                    }else if(DataDungeon.root._saveStartData._floor != -1)
                                    { // 無限ダンジョン判定
                                        _numItem.UpdateNumber("x" + DataKnapsack.root.GetKnapsackItemNum().ToString(),dd_Number.NumberColor.PARAM_YELLOW,false);
                                    }
                                }
                                break;
                        }
                        UpdateItemNum();
                    }
                    UpdateCharaData();
                }),new System.Action<string>(delegate(string open)
                {
                    GameObject cellObj = GetCellGameObject(nextCell);
                    Transform child = cellObj.transform.Find ( TRESURE_BOX_NAME + "/woodenchest_small");
                    if (child != null)
                    {
                        Animator anim = child.GetComponent<Animator>();
                        anim.SetTrigger ("OpenFlag");
                        EVVELIA.RootController.root.soundController.PlaySE(36,false,1f);
                    }
                    
                    nextCell.AddUnusePos();
                    
                }));
            }
            else if (gimmick == 2 || nextCell.IsSpringEmpty() )
            {
                inAction = true;
                
                UIBridge uiBridge = new UIBridge(rollForUIBridge.playerDeck,this,nextCell);
                
                // The spring dialog always ends by zooming out, clearing inAction and saving
                // through UpdateCharaData.
                _mazeEncountInterface.OpenMagicalSpringDialog(uiBridge, new UseMagicalSpringCallback(delegate(MagicalSpringEvent e)
                {
                    _mazeEncountInterface.ZoomOutDungeonObject(delegate(string text)
                    {
                        inAction = false;
                        UpdateCharaData();
                    });
                }));
                
            }
            else if (gimmick == 1 || nextCell.IsAlterEmpty())
            {
                inAction = true;
                
                UIBridge uiBridge = new UIBridge(rollForUIBridge.playerDeck,this,nextCell);
                
                // A monster result keeps inAction set until eventMonster finishes; any other
                // result clears it right after the zoom-out.
                _mazeEncountInterface.OpenAltarDialog(uiBridge, new UseAltarFuncCallback(delegate(AltarEvent e)
                {
                    _mazeEncountInterface.ZoomOutDungeonObject(delegate(string text)
                    {
                        if (e == AltarEvent.ENCOUNT_MONSTER)
                        {
                            eventMonster();
                        }
                        else
                        {
                            inAction = false;
                            UpdateCharaData();
                        }
                    });
                }));
            }
        }

        /// <summary>
        /// Refreshes counters and party visuals, stores the explored-cell bits and party state in
        /// progress data, writes the progress file unless save is false, and shows each member's
        /// bad-status icon. DoWalk passes false, so walking updates memory only, while battles and
        /// dialogs also write the file.
        /// </summary>
        public void UpdateCharaData(bool save = true)
        {
            UpdateItemNum();
            PlayerRoll lfuib = _mazeEncountInterface.GetPlayerData();
            lfuib.UpdateVisual();

            DataDungeon.root._saveProgressData._wellKnownBits = mCurrentCell.ExportWellKnwonBits () ;

            SetProgressCharaParam();

            if (save)
            {
                DataDungeon.root.SaveProgressQuestDataCacheFile();
            }
            List<string> badstateLists = new List<string>();
            foreach (DDBattle.BattleCharacterParam bcp in lfuib.GetDeck().AllMember())
            {
                if (bcp.badStatus != null)
                {
                    badstateLists.Add(bcp.badStatus.gra_id);
                }
            }
            _charaCoverBadState.SetBadStateIcon(badstateLists.ToArray());
        }
 
        /// <summary>
        /// Copies party state into progress data: HP of member 0 only, the berserk gauge, and
        /// per-member bad status, its time, active skill count and skill limit, in arrays sized to
        /// the current member count. It does not write the file.
        /// </summary>
        private void SetProgressCharaParam()
        {
            PlayerRoll lfuib = _mazeEncountInterface.GetPlayerData();
            DataDungeon.root._saveProgressData._hp  = lfuib.GetDeck().GetHP(0);
            List<DDBattle.BattleCharacterParam> lfbcps = lfuib.GetDeck().AllMember();
            int memberCount = lfbcps.Count;
            DataDungeon.root._saveProgressData._badStatus = new staticdata.buff[memberCount];
            DataDungeon.root._saveProgressData._badStatusTime = new int[memberCount];
            DataDungeon.root._saveProgressData._skillTurn = new int[memberCount];
            DataDungeon.root._saveProgressData._skillCount = new int[memberCount];
            DataDungeon.root._saveProgressData._berserkGauge = lfuib.BerserkGaugeValue;
            for(int j = 0 ; j < memberCount ; j++ ) {
                DataDungeon.root._saveProgressData._badStatus[j] = lfbcps[j].badStatus;
                DataDungeon.root._saveProgressData._badStatusTime[j] = lfbcps[j].badStatusTime;
                DataDungeon.root._saveProgressData._skillTurn[j] = lfbcps[j].GetActiveSkillCount();
                DataDungeon.root._saveProgressData._skillCount[j] = lfbcps[j].skillLimit;
            }
        }

        /// <summary>
        /// Opens the chest the same way as the second treasure callback in ForwardCheck but without
        /// the sound, then reports "openEnd" to listener.
        /// </summary>
        private void OpenTresureBox(MazeCell nextCell, System.Action<string> listener)
        {
            GameObject cellObj = GetCellGameObject(nextCell);
            Transform child = cellObj.transform.Find( TRESURE_BOX_NAME + "/woodenchest_small");
            if( child != null ) {
                Animator anim = child.GetComponent<Animator>();
                anim.SetTrigger ("OpenFlag");
            }
            nextCell.AddUnusePos();
            listener("openEnd");

        }

        public void PurgeMazeObjects ()
        {
            Destroy (goMap);
        }
        
        /// <summary>
        /// Reactivates the maze object before BattleMode(false), because that call starts the
        /// SystemGC coroutine and Unity cannot start a coroutine on an inactive object.
        /// </summary>
        public void BattleIsOver()
        {
            gameObject.SetActive(true);
            BattleMode(false);
        }

        /// <summary>
        /// Movement is allowed only when nothing is in progress and the dialog controller reports
        /// no screen lock.
        /// </summary>
        private bool CheckCanMove()
        {
            if (inAction || EVVELIA.RootController.root.dialogController.CheckLockScreen())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each turn handler sets inAction, starts its coroutine by name and runs DoWalk at once,
        /// so a turn counts as a step for bad status, the walk count and the step sound.
        /// </summary>
        public void UTurnClicked()
        {
            if (!CheckCanMove())
                return;
            inAction = true;
            StartCoroutine("DoUTurn");
            DoWalk();
        }
		
        /// <summary>
        /// ForwardCheck may open a dialog and set inAction, in which case CheckCanMove refuses the
        /// step. DoWalk runs only when MoveForward actually started a step.
        /// </summary>
        public void ForwardClicked()
        {
            ForwardCheck();
            if  (!CheckCanMove())
                return; 
            bool success = MoveForward ();
            if (success)
            {
                DoWalk();
            }
        }

        public void LeftClicked()
        {
            if (!CheckCanMove())
                return;
            inAction = true;
            StartCoroutine("DoTurnLeft");
            DoWalk();
        }

        public void RightClicked()
        {
            if (!CheckCanMove())
                return;
            inAction = true;
            StartCoroutine("DoTurnRight");
            DoWalk();
        }
        
        /// <summary>
        /// Rotates the camera back to the current direction after a swipe. Unlike the click
        /// handlers, it does not consult CheckCanMove.
        /// </summary>
        public void FaceForward()
        {
            inAction = true;
            StartCoroutine("DoFaceForward");
        }

        /// <summary>
        /// Counts a step for the persistent walk counter. On every third step, _walkCount wraps to
        /// 0, _isCharaTalk is set and the guide waits 4 s; otherwise the guide waits 1 s. Three
        /// steps give delays of 1, 1 and 4.
        /// </summary>
        private void CountMove()
        {
            _walkCount++;

            DataDungeon.root._mmManager.addParam(EVVELIA.COUNT_TYPE.ETERNAL_WALK , 1);

            if (_walkCount >= 3)
            {
                _walkCount = 0;
                _isCharaTalk = true;
                _guideUpdateTime = 4;
            }
            else
            {
                _guideUpdateTime = 1;
            }
        }

        /// <summary>
        /// Per-step bookkeeping shared by every move and turn: advances bad-status timers,
        /// refreshes visuals and in-memory progress without writing the file, counts the step, and
        /// plays step sound 34 on dry floors or 35 on water floors.
        /// </summary>
        private void DoWalk()
        {
            rollForUIBridge.playerDeck.UpdateBadStatusWark();
            rollForUIBridge.UpdateVisual();
            UpdateCharaData(false);

            CountMove();

            if( _floorWaterFlag == 0 )
                EVVELIA.RootController.root.soundController.PlaySE(34);
            else
                EVVELIA.RootController.root.soundController.PlaySE(35);
        }

        /// <summary>
        /// A click on the object named "BattleFieldContainer" steps forward; any other name is only
        /// logged.
        /// </summary>
        private void OnClickWithName (string buttonName)
        {
            if (inAction) {
                return;
            }
            if (buttonName == "BattleFieldContainer") {
                MoveForward ();
            } else {
                Debug.Log ("Clicked:" + buttonName);
            }
        }
        
        /// <summary>
        /// Coroutine for a 180° turn in place. Before turning, the cells to the left of the current
        /// facing are activated so the sweep passes over visible geometry.
        /// </summary>
        private IEnumerator DoUTurn ()
        {

            int nextDirection = currentDirection - 2 & 0x3;
            AddVisibleObject (mCurrentCell, (currentDirection + 1) & 0x3);

            Vector3 vecNextDirection = DirToEulerAngles (nextDirection);

            float nextY = vecNextDirection.y;
            // Targets of 0° and 90° are raised by 360 so the difference from the current yaw is
            // positive and the turn always runs the same way: 0° to 180° gives rot 180, and 270°
            // to 90° (as 450) also gives 180.
            if (vecNextDirection.y > -1f && vecNextDirection.y < 1f)
            {
                nextY = 360;
            }
            else if (vecNextDirection.y > 89f && vecNextDirection.y < 91f)
            {
                nextY = 450;
            }

            // count = 180 / 13 + 1 = 14 frames: 13 frames of 13° and a last frame of 180 % 13 =
            // 11°, 180° in total. Pitch is brought back toward level in count equal integer steps,
            // and the final snap removes any remainder.
            int rot = (int)(nextY - _VecCurrentDirectionY);
            int count = rot / _TURN_SPEED + 1;
            int rdirVertically = (int)(_VecCurrentDirectionX / count);
            int rotRest = rot % _TURN_SPEED;

            int rdir = _TURN_SPEED;
            for (int i = 0; i < count; i++)
            {
                if( i == count - 1 ) {
                    rdir = rotRest;
                }
                goCamera.transform.localEulerAngles += Vector3.up * rdir;
                goCamera.transform.localEulerAngles += Vector3.left * rdirVertically;
                yield return null;
            }
            currentDirection = nextDirection;
            goCamera.transform.localEulerAngles = vecNextDirection;
            _VecCurrentDirectionY = vecNextDirection.y;
            _VecCurrentDirectionX = vecNextDirection.x;

            playerIndicator.transform.localEulerAngles = playerCursorSprite.transform.localEulerAngles = DirToEulerAngles2D (currentDirection);
            AddVisibleObject(mCurrentCell, currentDirection);
            SetVisibleObject (mCurrentCell, currentDirection);
            mMazeTexture.ShowForward (mCurrentCell, currentDirection, 4);
            HitCheck();
            SaveNowCell ( mCurrentCell, currentDirection );
        }

        /// <summary>
        /// Coroutine for a 90° right turn in positive yaw steps; a 0° target is treated as 360, so
        /// 270 → 360 is +90. The frame count comes from whichever is larger, the yaw change or the
        /// pitch to undo, at about _TURN_SPEED degrees per frame: with level pitch, 90 / 13 = 6
        /// frames of 15°. The final snap removes any integer remainder.
        /// </summary>
        private IEnumerator DoTurnRight ()
        {

            int nextDirection = currentDirection - 1 & 0x3;

            AddVisibleObject (mCurrentCell, nextDirection);

            Vector3 vecNextDirection = DirToEulerAngles (nextDirection);
            float nextY = vecNextDirection.y;
            if (vecNextDirection.y > -1f && vecNextDirection.y < 1f)
            {
                nextY = 360;
            }

            int rot = (int)(nextY - _VecCurrentDirectionY);
            int count = 0;
            int rdirVertically = 0;
            int rdir = 0;

            // If the camera is pitched more than it must yaw, frames are counted from the pitch
            // instead. For example, a remaining yaw of 30 with pitch 40 gives 40 / 13 = 3 frames
            // of 10° yaw and 13° pitch.
            if (Mathf.Abs(rot) >= Mathf.Abs(_VecCurrentDirectionX))
            {
                count = rot / _TURN_SPEED;
                count = count == 0 ? 1 : count;
                rdir = rot / count;
                rdirVertically = (int)_VecCurrentDirectionX / count;
            }
            else
            {
                count = Mathf.Abs((int)(_VecCurrentDirectionX/_TURN_SPEED));
                count = count == 0 ? 1 : count;
                rdir = rot / count;
                rdirVertically = (int)_VecCurrentDirectionX / count;
            }

            for (int i = 0; i < count; i++)
            {
                goCamera.transform.localEulerAngles += Vector3.up * rdir;
                goCamera.transform.localEulerAngles += Vector3.left * rdirVertically;
                yield return null;
            }
            currentDirection = nextDirection;
            goCamera.transform.localEulerAngles = vecNextDirection;
            _VecCurrentDirectionY = vecNextDirection.y;
            _VecCurrentDirectionX = vecNextDirection.x;
            playerIndicator.transform.localEulerAngles = playerCursorSprite.transform.localEulerAngles = DirToEulerAngles2D (currentDirection);
            SetVisibleObject (mCurrentCell, currentDirection);
            mMazeTexture.ShowForward (mCurrentCell, currentDirection, 4);
            HitCheck();
            SaveNowCell ( mCurrentCell, currentDirection );
        }

        /// <summary>
        /// Coroutine that returns the camera to the exact angle of currentDirection after a swipe.
        /// The sign of the yaw difference picks the turn side, and its size is split into frames
        /// like the other turns. For example, a yaw 30° above the target gives rot −30, which
        /// becomes 2 frames of −15°.
        /// </summary>
        private IEnumerator DoFaceForward()
        {
            int nextDirection = currentDirection & 0x3;

            AddVisibleObject (mCurrentCell, nextDirection);

            Vector3 vecNextDirection = DirToEulerAngles (nextDirection);
            float nextY = vecNextDirection.y;

            int rot = (int)(nextY - _VecCurrentDirectionY);

            bool minus = false;
            if (rot < 0)
            {
                minus = true;
                rot = Mathf.Abs(rot);
            }

            int count = 0;
            int rdirVertically = 0;
            int rdir = 0;

            if (Mathf.Abs(rot) >= Mathf.Abs(_VecCurrentDirectionX))
            {
                count = rot / _TURN_SPEED;
                count = count == 0 ? 1 : count;
                rdir = rot / count;
                rdirVertically = (int)_VecCurrentDirectionX / count;
            }
            else
            {
                count = Mathf.Abs((int)(_VecCurrentDirectionX/_TURN_SPEED));
                count = count == 0 ? 1 : count;
                rdir = rot / count;
                rdirVertically = (int)_VecCurrentDirectionX / count;
            }

            if (minus)
            {
                rdir = rdir * -1;
            }

            for (int i = 0; i < count; i++)
            {
                goCamera.transform.localEulerAngles += Vector3.up * rdir;
                goCamera.transform.localEulerAngles += Vector3.left * rdirVertically;
                yield return null;
            }
            currentDirection = nextDirection;
            goCamera.transform.localEulerAngles = vecNextDirection;
            _VecCurrentDirectionY = vecNextDirection.y;
            _VecCurrentDirectionX = vecNextDirection.x;
            playerIndicator.transform.localEulerAngles = playerCursorSprite.transform.localEulerAngles = DirToEulerAngles2D (currentDirection);
            SetVisibleObject (mCurrentCell, currentDirection);
            mMazeTexture.ShowForward (mCurrentCell, currentDirection, 4);
            HitCheck();
            SaveNowCell ( mCurrentCell, currentDirection );
        }

        /// <summary>
        /// Coroutine for a 90° left turn, the mirror of DoTurnRight. A 270° target is treated as
        /// −90, so 0 → −90 is a 90° change, and the steps are applied as negative yaw.
        /// </summary>
        private IEnumerator DoTurnLeft ()
        {
            int nextDirection = currentDirection + 1 & 0x3;

            AddVisibleObject (mCurrentCell, nextDirection);

            Vector3 vecNextDirection = DirToEulerAngles (nextDirection);
            float nextY = vecNextDirection.y;
            if (vecNextDirection.y > 269f && vecNextDirection.y < 271f)
            {
                nextY = -90;
            }

            int rot = (int)(nextY - _VecCurrentDirectionY);

            rot = Mathf.Abs(rot);
            int count = 0;
            int rdirVertically = 0;
            int rdir = 0;

            if (Mathf.Abs(rot) >= Mathf.Abs(_VecCurrentDirectionX))
            {
                count = rot / _TURN_SPEED;
                count = count == 0 ? 1 : count;
                rdir = rot / count;
                rdirVertically = (int)_VecCurrentDirectionX / count;
            }
            else
            {
                count = Mathf.Abs((int)(_VecCurrentDirectionX/_TURN_SPEED));
                count = count == 0 ? 1 : count;
                rdir = rot / count;
                rdirVertically = (int)_VecCurrentDirectionX / count;
            }

            for (int i = 0; i < count; i++)
            {
                goCamera.transform.localEulerAngles += Vector3.up * (rdir*-1);
                goCamera.transform.localEulerAngles += Vector3.left * rdirVertically;
                yield return null;
            }
            currentDirection = nextDirection;
            goCamera.transform.localEulerAngles = vecNextDirection;
            _VecCurrentDirectionY = vecNextDirection.y;
            _VecCurrentDirectionX = vecNextDirection.x;
            playerCursorSprite.transform.localEulerAngles = playerIndicator.transform.localEulerAngles = DirToEulerAngles2D (currentDirection);
            SetVisibleObject (mCurrentCell, currentDirection);
            mMazeTexture.ShowForward (mCurrentCell, currentDirection, 4);
            HitCheck();
            SaveNowCell ( mCurrentCell, currentDirection );
        }

        /// <summary>
        /// Camera angles captured at the start of a swipe by SetTempNowCamaraAngle. Swipe offsets
        /// are added to this snapshot, not to the live angle, so they do not accumulate from frame
        /// to frame.
        /// </summary>
        private Vector3 _tempNowCameraAngle;

        public void SetTempNowCamaraAngle()
        {
            _tempNowCameraAngle = new Vector3(goCamera.transform.localEulerAngles.x,goCamera.transform.localEulerAngles.y,goCamera.transform.localEulerAngles.z );
        }

        public void MoveCameraForSwipe( float angleHorizon,float angleVertically)
        {
            // Stores the swiped yaw and pitch as the current angles, so a turn that follows starts
            // from where the drag left the camera.
            _VecCurrentDirectionY = _tempNowCameraAngle.y + angleHorizon;
            _VecCurrentDirectionX = _tempNowCameraAngle.x + angleVertically;
            goCamera.transform.localEulerAngles = new Vector3(_VecCurrentDirectionX,_VecCurrentDirectionY,_tempNowCameraAngle.z);
        }
        
        public bool _gyro_move_active;

        /// <summary>
        /// Acts only when gyro turning is enabled and _gyro_move_active is set: bit 1 turns left
        /// and bit 2 turns right, with left taking precedence when both are set.
        /// </summary>
        private void OnStickPress(int stickBit)
        {
            if( EVVELIA.LocalStore.useGyroTurn == true && _gyro_move_active ) {

                if (inAction || isBattleMode) {
                    return;
                }
                
                if ((stickBit & 1) != 0) {
                    LeftClicked ();
                    return;
                } else if ((stickBit & 2) != 0) {
                    RightClicked ();
                    return;
                }
            }
        }


        public void MakeNextPos ()
        {
        }

        #region ICrawler メンバ
        /// <summary>
        /// The ICrawler position and facing read straight from the current cell and
        /// currentDirection.
        /// </summary>
        public int posx { get { return mCurrentCell.addressX; } }

        public int posy { get { return mCurrentCell.addressY; } }

        public int direction { get { return currentDirection; } }

        public bool needMove { get { return true; } }

        public GameObject viewObject { get { return gameObject; } }
        #endregion


        public void SetMazeEncount(IMazeEncount ime)
        {
            this._mazeEncountInterface = ime;
        }

        #region IMazeCrawler メンバ 

        /// <summary>
        /// Draws every cell of the maze onto the map texture.
        /// </summary>
        public void showMaze ()
        {
            mMazeTexture.BuildFullMaze ();
            Texture2D tex = mMazeTexture.texture;
        }

        /// <summary>
        /// Reveals fixed-enemy cells on the map by marking each one known and drawing it.
        /// </summary>
        public void showEnemies ()
        {
            for (int x = 0; x < mMaze.width; x++) {
                for (int y = 0; y < mMaze.height; y++) {
                    MazeCell c = mMaze[x, y];
                    if (c.IsFixedEnemy ()) {
                        c.SetWellKnown ();
                        mMazeTexture.DrawCell(c);
                    }
                }
            }
            Texture2D tex = mMazeTexture.texture;
        }

        /// <summary>
        /// Reveals treasure cells and the goal cell on the map in the same way.
        /// </summary>
        public void showItems ()
        {
            for (int x = 0; x < mMaze.width; x++) {
                for (int y = 0; y < mMaze.height; y++) {
                    MazeCell c = mMaze[x, y];
                    if (c.IsTreasure () || c == mMaze.goalCell) {
                        c.SetWellKnown ();
                        mMazeTexture.DrawCell(c);
                    }
                }
            }
            Texture2D tex = mMazeTexture.texture;
        }

        public void slowEnemies ()
        {
        }
        #endregion

        #region IMazeController メンバ

        /// <summary>
        /// Collects every cell other than the current one that passes canWarp; SpawnEnemies and
        /// warpPosition draw from this list.
        /// </summary>
        private List<MazeCell> listupFreeCells ()
        {
            List<MazeCell> freeCells = new List<MazeCell>();
            for (int x = 0; x < mMaze.width; x++) {
                for (int y = 0; y < mMaze.height; y++) {
                    MazeCell c = mMaze[x, y];
                    if (c != currentCell && canWarp (c)) {
                        freeCells.Add (c);
                    }
                }
            }
            return freeCells;
        }

        /// <summary>
        /// A cell qualifies only when it is not a block, has attribute data and its gimmick_type is
        /// 0.
        /// </summary>
        private bool canWarp (MazeCell c)
        {
            if (c.isBlock || c.attr == null) {
                return false;
            }
            return c.attr.gimmick_type == 0;
        }

        /// <summary>
        /// Moves the player to a random qualifying cell and turns left up to three times until the
        /// facing is not a wall. Only the cell, direction and visible set change here; the camera
        /// transform and the minimap are not touched.
        /// </summary>
        public void warpPosition ()
        {
            List<MazeCell> free = listupFreeCells ();
            MazeCell target = free[UnityEngine.Random.Range (0, free.Count)];
            if (target.hasWall (currentDirection)) {
                currentDirection = currentDirection + 1 & 0x3;
            }
            if (target.hasWall (currentDirection)) {
                currentDirection = currentDirection + 1 & 0x3;
            }
            if (target.hasWall (currentDirection)) {
                currentDirection = currentDirection + 1 & 0x3;
            }
            SetVisibleObject (target, currentDirection);
            mCurrentCell = target;
        }

        /// <summary>
        /// Fisher–Yates shuffle in place: from the last index down to 1, each slot n is swapped
        /// with one drawn by rnd.nextInt(n + 1). The generator is seeded from Unity's Random in [0,
        /// 9999999), so the order varies between calls.
        /// </summary>
        public static void shuffle (IList<MazeCell> list)
        {
            EVVELIA.XorShiftRnd rnd = new EVVELIA.XorShiftRnd ((long)UnityEngine.Random.Range (0, 9999999));
            int n = list.Count;
            while (n > 1) {
                n--;
                int k = rnd.nextInt (n + 1);
                MazeCell value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        /// <summary>
        /// Places a new enemy on up to count randomly chosen qualifying cells; count is cut to the
        /// number of such cells. Each cell is flagged with AddForceEnemySpawn and receives a model
        /// built like the MakeMap ones, named "ENEMY" so HitCheck can find it.
        /// </summary>
        public void SpawnEnemies (int count)
        {
            List<MazeCell> free = listupFreeCells ();
            shuffle (free);
            if (count > free.Count) {
                count = free.Count;
            }
            for (int i = 0; i < count; i++) {
                MazeCell target = free[i];
                target.AddForceEnemySpawn();
                GameObject cellObj = GetCellGameObject(target);
                GameObject enemy = GameObject.Instantiate (enemyPrefab) as GameObject;
                enemy.name = "ENEMY";
                enemy.transform.parent = cellObj.transform;
                enemy.transform.localPosition = Vector3.up * 0.3f;
                enemy.transform.localScale = Vector3.one * 0.5f;
            }
        }

        public MazeCell currentCell {
            get {
                return mCurrentCell;
            }
        }
        #endregion

        /// <summary>
        /// Open sides of a cell relative to a facing, stored as bit flags, plus a count of the open
        /// forward, left and right sides.
        /// </summary>
        private struct ForwardPath
        {
            private const int FORWARD = 0x01;
            private const int LEFT = 0x02;
            private const int RIGHT = 0x04;
            private const int BACK = 0x08;


            /// <summary>
            /// Builds a path directly from a known count and bitmask.
            /// </summary>
            public ForwardPath (int cnt, int bit)
            {
                this.cnt = cnt;
                this.bit = bit;
            }

            /// <summary>
            /// cnt counts only the open forward, left and right sides; an open back sets its bit
            /// but is not counted. Left is direction + 1 and right is direction − 1, as in the rest
            /// of the class.
            /// </summary>
            public ForwardPath (MazeCell cell, int direction)
            {
                this.bit = 0;
                this.cnt = 0;
                if (!cell.hasWall (direction)) {
                    this.bit |= FORWARD;
                    this.cnt++;
                }
                if (!cell.hasWall (direction + 1)) {
                    this.bit |= LEFT;
                    this.cnt++;
                }
                if (!cell.hasWall (direction - 1)) {
                    this.bit |= RIGHT;
                    this.cnt++;
                }
                if (!cell.hasWall (direction - 2)) {
                    this.bit |= BACK;
                }
            }

            public int cnt;

            public int bit;

            public bool canForward {
                get {
                    return (this.bit & FORWARD) != 0;
                }
            }

            public bool canLeft {
                get {
                    return (this.bit & LEFT) != 0;
                }
            }

            public bool canRight {
                get {
                    return (this.bit & RIGHT) != 0;
                }
            }

            public bool canBack {
                get {
                    return (this.bit & BACK) != 0;
                }
            }
        }

        #region 特殊な主人公のアイテム使用系TOPメニューからの呼ばれ方をするアイテムを使用するメソッド6
        /// <summary>
        /// Opens the item dialog from the top menu, locking input and hiding the item and skill
        /// buttons. The callback clears inAction, closes the cover and copies party state into
        /// progress data without writing the file.
        /// </summary>
        public void ItemUse()
        {
            if(inAction)
            {
                return;
            }
            inAction = true;
            itemButton.SetActive(false);
            skillButton.SetActive(false);
            
            UIBridge uiBridge = new UIBridge(rollForUIBridge.playerDeck,this,null);
            
            _charaCover.Open();

            _mazeEncountInterface.OpenItemDialog(uiBridge,delegate(bool isUse,int just_stub_itemId)
            {
                inAction = false;

                _charaCover.Close();
                SetProgressCharaParam();
            },EVVELIA.DungeonKnapsack.TYPE.DUNGEON_ITEM_USE);
        }

        #endregion
        
        #region 主人公のスキル使用系から呼ばれるダイアログオープンをつかさどるメソッド
        /// <summary>
        /// Opens the skill dialog in the same way as ItemUse, but hides the minimap panel and floor
        /// number first and shows them again when the dialog closes.
        /// </summary>
        public void OnSkillButton()
        {
            if (inAction)
            {
                return;
            }
            HideMiniMap();
            inAction = true;
            itemButton.SetActive(false);
            skillButton.SetActive(false);

            UIBridge uiBridge = new UIBridge(rollForUIBridge.playerDeck, this, null);

            _charaCover.Open();

            _mazeEncountInterface.OpenSkillDialog(uiBridge, delegate(bool isUse)
            {
                inAction = false;

                _charaCover.Close();
                SetProgressCharaParam();
                mapButtonPanel.SetActive(true);
                SetFloorView(true);
            });
        }

        /// <summary>
        /// Forces the minimap and hides its panel and the floor number; OpenMiniMap reverses only
        /// the panel and floor number.
        /// </summary>
        public void HideMiniMap()
        {
            ForceChangeMiniMap();
            mapButtonPanel.SetActive(false);
            SetFloorView(false);
        }

        public void OpenMiniMap()
        {
            mapButtonPanel.SetActive(true);
            SetFloorView(true);
        }

        public bool CheckBattleMode()
        {
            return isBattleMode;
        }
        #endregion
        
        #region InAction getter & setter
        
        /// <summary>
        /// Lets dialogs and other components hold or release input; isButtonHide also hides the
        /// item and skill buttons.
        /// </summary>
        public void SetInAction(bool flag, bool isButtonHide = false)
        {
            if (isButtonHide)
            {
                itemButton.SetActive(false);
                skillButton.SetActive(false);
            }
            inAction = flag;
        }

        public bool CheckInAction()
        {
            return inAction;
        }
        #endregion
        
        /// <summary>
        /// While true, stepping onto a fixed enemy advances the tutorial instead of starting a
        /// battle.
        /// </summary>
        private bool isTutorialNoHitCheck = false;

        /// <summary>
        /// Turning the flag off re-runs HitCheck, so an enemy under the player is fought at that
        /// point.
        /// </summary>
        public void SetTutorialNoHitCheck(bool nocheck)
        {
            isTutorialNoHitCheck = nocheck;
            if (!isTutorialNoHitCheck)
            {
                HitCheck();
            }
        }
        
        /// <summary>
        /// The menu opens only when DataDungeon allows it, the tutorial phase is 9999 and spot
        /// tutorial is neither 10 nor 11. It locks input; CallBackMenu clears it again for "close".
        /// </summary>
        public void OnMenuButton()
        {
            if (!DataDungeon.root._canMenuButtonOn)
            {
                return;
            }
            if (EVVELIA.RootController.root.tutorialController.GetPhase() != 9999
                || EVVELIA.RootController.root.tutorialController.GetSpotTutorial() == 10
                || EVVELIA.RootController.root.tutorialController.GetSpotTutorial() == 11)
            {
                return;
            }
            inAction = true;
            _mazeEncountInterface.DestroyScenarioPlayerSmall();
            EVVELIA.RootController.root.dialogController.SetDialog(EVVELIA.DIALOG_ID.DUNGEON_MENU_DIALOG, this.CallBackMenu);
        }

       
        /// <summary>
        /// Hides both water planes and releases enemy battle graphics; called on every way out of
        /// the dungeon.
        /// </summary>
        private void ReleaseGraphic()
        {
            _goWaterDamageFloor.SetActive(false);
            _goWaterFloor.SetActive(false);
            UnloadEnemy();
        }
        
        private void UnloadEnemy()
        {
            EVVELIA.RootController.root.effectController.OffBerserkEffect();
            battleStage.transform.GetComponent<EnemyStage>().PurgeSlot();
            _mazeEncountInterface.ReleaseEnemyImages();
        }

        /// <summary>
        /// "close" only unlocks input. "retire" sends the quest result with status 0 and leaves
        /// through OnGameOver. "escape" leaves battle mode, keeps input locked and goes through
        /// EndItemDelete, so an over-full knapsack must be trimmed before EndFloor sends status 2.
        /// </summary>
        private void CallBackMenu(GameObject callGO, string res)
        {
            switch(res)
            {
                case "close":
                    inAction = false;
                    break;
                case "retire":
                    EVVELIA.RootController.root.dialogController.PurgeDialogs();
                    isBattleMode = false;
                    ReleaseGraphic();
                    DataDungeon.root._saveProgressData._mugenMission = null;
                    DataDungeon.root._mmManager.addParam(EVVELIA.COUNT_TYPE.ETERNAL_CLEARFLOOR , DATAPOOL.root.quest_map.floor);
                    EVVELIA.RootController.root.networkController.SendQuestResult(DATAPOOL.root.quest_map.battle_result_id , 0 , DataKnapsack.root.GetItemCharaGetList() , DataKnapsack.root.GetItemDeleteList() , DataKnapsack.root.GetWeaponGetList() , DataKnapsack.root.GetWeaponDeleteList() , DataKnapsack.root.GetEquipList() , DataDungeon.root._dungeonScore.GetSumScore() , string.Empty , DataDungeon.root._dungeonScore.GetScoreList() , DataDungeon.root._mmManager.SendValue() , OnGameOver);
                    break;
                case "escape":
                    BattleMode(false);
                    ReleaseGraphic();
                    EVVELIA.RootController.root.dialogController.PurgeDialogs();
                    isBattleMode = false;
                    DataDungeon.root._saveProgressData._mugenMission = null;
                    DataDungeon.root._mmManager.addParam(EVVELIA.COUNT_TYPE.ETERNAL_CLEARFLOOR , DATAPOOL.root.quest_map.floor);
                    inAction = true;
                    itemButton.SetActive(false);
                    skillButton.SetActive(false);
                    EndItemDelete(true,0);
                    break;
            }
        }

        /// <summary>
        /// Adds the floor score before sending the result with status 2; OnEscape handles the
        /// reply.
        /// </summary>
        private void EndFloor()
        {
            DataDungeon.root._dungeonScore.AddFloorScore(DATAPOOL.root.quest_map.floor_score);
            EVVELIA.RootController.root.networkController.SendQuestResult(DATAPOOL.root.quest_map.battle_result_id , 2 , DataKnapsack.root.GetItemCharaGetList() , DataKnapsack.root.GetItemDeleteList() , DataKnapsack.root.GetWeaponGetList() , DataKnapsack.root.GetWeaponDeleteList() , DataKnapsack.root.GetEquipList() , DataDungeon.root._dungeonScore.GetSumScore(), string.Empty , DataDungeon.root._dungeonScore.GetScoreList() , DataDungeon.root._mmManager.SendValue() , OnEscape);
        }

        /// <summary>
        /// Loop of the leaving flow: while the knapsack is over its limit, a notice dialog leads to
        /// OnItemOverDialog, whose item dialog calls back here to check again. Only once the
        /// knapsack fits does EndFloor run.
        /// </summary>
        private void EndItemDelete(bool isUse , int just_stub_itemId)
        {
            if(DataKnapsack.root.CheckItemOver())
            {
                EVVELIA.RootController.root.dialogController.SetDialog(EVVELIA.DIALOG_ID.DIALOG_COMMON, OnItemOverDialog , (object) EVVELIA.CDIALOG_ID.MUGEN_ITEM_OVER);
            }
            else
            {
                EndFloor();
            }
        }

        /// <summary>
        /// Closes the notice and opens the delete-mode item dialog with EndItemDelete as its
        /// callback, which continues the loop.
        /// </summary>
        private void OnItemOverDialog(GameObject go , string buttonname)
        {
            inAction = true;
            itemButton.SetActive(false);
            skillButton.SetActive(false);
            EVVELIA.RootController.root.dialogController.ReleaseDialog(go);
            _mazeEncountInterface.OpenItemDialog(null,EndItemDelete,EVVELIA.DungeonKnapsack.TYPE.ITEM_DELETE);
        }

        /// <summary>
        /// Any reply other than "rc_normal" is logged and leaves the player where they are. On
        /// success, caches and knapsack are cleared, the maze is destroyed, and the screen changes
        /// to quest select when _floor is −1, or to the game-over result otherwise.
        /// </summary>
        private void OnGameOver(string result)
        {
            if (result != "rc_normal")
            {
                Debug.Log("OnGameOver error = " + result);
                return;
            }
            DataDungeon.root.DeleteAllQuestDataCache();
            DataKnapsack.root.ClearDataKnapsack();
            ReleaseGraphic();
            PurgeMazeObjects();
            if (DataDungeon.root._saveStartData._floor == -1)
            {
                EVVELIA.RootController.root.screenController.SetScreen(EVVELIA.SCREEN_ID.QUEST_SELECT_SCREEN);
            }
            else
            {
                EVVELIA.ScreenMugenResult.SetType(EVVELIA.ScreenMugenResult._TYPE.GAMEOVER);
                EVVELIA.RootController.root.screenController.SetScreen(EVVELIA.SCREEN_ID.MUGEN_RESULT_SCREEN);
            }
        }

        /// <summary>
        /// On "rc_normal", clears caches and the knapsack and plays the leaving effect; other
        /// replies are only logged.
        /// </summary>
        private void OnEscape(string result)
        {
            if (result != "rc_normal")
            {
                Debug.Log("OnEscape error = " + result);
                return;
            }
            DataDungeon.root.DeleteAllQuestDataCache();
            DataKnapsack.root.ClearDataKnapsack();
            StartGoOutDungeonEffect();
        }

        /// <summary>
        /// Every party slot plays the leaving effect, but only slot 0 gets the completion callback,
        /// so OnGoOutDungeonEffect runs once.
        /// </summary>
        private void StartGoOutDungeonEffect()
        {
            PlayerSlotChar[] deckChara = rollForUIBridge.GetPlayerSlotChars();
            for (int i=0;i < deckChara.Length ; i++ )
            {
                if ( i == 0 )
                {
                    deckChara[i].SetEffectStart("e_etc_005", OnGoOutDungeonEffect);
                }
                else
                {
                    deckChara[i].SetEffectStart("e_etc_005", null);
                }
            }
        }

        /// <summary>
        /// After the effect, releases graphics, destroys the maze and shows the result screen in
        /// leave mode.
        /// </summary>
        private void OnGoOutDungeonEffect()
        {
            ReleaseGraphic();
            PurgeMazeObjects();
            EVVELIA.ScreenMugenResult.SetType(EVVELIA.ScreenMugenResult._TYPE.LEAVE);
            EVVELIA.RootController.root.screenController.SetScreen(EVVELIA.SCREEN_ID.MUGEN_RESULT_SCREEN);
        }

        /// <summary>
        /// Writes the explored-cell bits and progress file on quit, skipped when no maze has been
        /// entered.
        /// </summary>
        private void OnApplicationQuit()
        {
            if (mCurrentCell != null)
            {
                DataDungeon.root._saveProgressData._wellKnownBits = mCurrentCell.ExportWellKnwonBits();
                DataDungeon.root.SaveProgressQuestDataCacheFile();
            }
        }

        // ReSharper disable once UnusedMember.Local
        private void OnDestroy()
        {
            if (loadedTextures != null)
            {
                Debug.Log("Loaded Texture Purge:" + loadedTextures.Count);
            }
        }
        /// <summary>
        /// Shows or hides the score display and hands DataDungeon's score object a position half
        /// the tutorial controller's local height above it, together with UpdateScoreNum as the
        /// refresh callback.
        /// </summary>
        private void SetScoreView(bool active)
        {
            _numScore.gameObject.SetActive(active);
            _goScore.SetActive(active);
            float localheightpos = EVVELIA.RootController.root.tutorialController.GetLocalHeight();
            Vector3 localpos = new Vector3(_goScore.transform.localPosition.x,_goScore.transform.localPosition.y+localheightpos/2f,0);
            DataDungeon.root._dungeonScore.SetScoreUpdateMethod(localpos,UpdateScoreNum);
        }

        /// <summary>
        /// Redraws the total score whenever the score object reports a change.
        /// </summary>
        private void UpdateScoreNum(string result)
        {
            _numScore.UpdateNumber(DataDungeon.root._dungeonScore.GetSumScore().ToString(),dd_Number.NumberColor.TRESURE_ORANGE,false);
        }
    }
}
