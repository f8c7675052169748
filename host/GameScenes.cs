// Host (Unity's part, engine not rebuilt): the match scene "game" (the field) and its additive scene "GameUI" (HUD and screens), built in code.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The field: x in -15..15, z in -25..25. The left team plays in z &gt; 0 and defends the goal at z = +25
/// (Goal.Team = Left), the right team (the CPU) the goal at z = -25. Side and end walls (layer "Border") leave a
/// goal mouth of |x| &lt; 5. Everything stands on y = 0.
/// </summary>
public static class GameScenes
{
    /// <summary>
    /// Name of the additive HUD scene. HostRunner registers GameScenes.UI under it, and Field lists
    /// it in the composer's scenes, so both stay in step through this one constant.
    /// </summary>
    public const string UIScene = "GameUI";
    /// <summary>
    /// Half-sizes in world units. The field spans x -15..15 and z -25..25, and the goal mouth is 2
    /// × 5 = 10 wide, centred on x = 0.
    /// </summary>
    const float Mouth = 5f, HalfWidth = 15f, HalfLength = 25f;

    // ---------------------------------------------------------------- game

    public static void Field()
    {
        // Only the six side and end walls are put on this layer. Goals and stone walls keep
        // whatever layer Kit.Go gives them.
        int border = LayerMask.NameToLayer("Border");
        GameObject board = Kit.Go("Board");
        // Game is added first because the ball, teams, AI, camera, networking and composer below
        // all take this reference.
        var game = board.AddComponent<Game>();
        var voronoi = board.AddComponent<VoronoiDiagram>();
        board.AddComponent<MeshFilter>();

        // Ball, with its trail (a separate object the ball moves along).
        var trail = Kit.Go("BallTrail").AddComponent<BallTrail>();
        Kit.Set(trail, "shortTrail", Kit.Child<TrailRenderer>("Short", trail.transform));
        Kit.Set(trail, "fullTrail", Kit.Child<TrailRenderer>("Full", trail.transform));
        // GetComponentsInChildren finds both the Short and Full trails created just above, and
        // each one gets its own new "Trail" material.
        foreach (TrailRenderer t in trail.GetComponentsInChildren<TrailRenderer>()) t.sharedMaterial = new Material("Trail");
        GameObject ballGo = Kit.Go("Ball");
        ballGo.tag = "Pelota";
        // Radius 0.5. The last argument is true, as for the kitten's placing sphere, which
        // AddKitten's summary calls a trigger; the kitten's play sphere passes false.
        Kit.Sphere(ballGo, 0.5f, true);
        var ball = ballGo.AddComponent<Ball>();
        ball.game = game;
        MeshRenderer model = Kit.Child<MeshRenderer>("Model", ballGo.transform);
        // The ball model has two material slots: slot 0 is plain white and slot 1 a warm yellow.
        model.sharedMaterials = new[] { Kit.Mat("Ball", Color.white), Kit.Mat("DiscoBall", new Color(1f, 0.9f, 0.4f, 1f)) };
        Kit.Set(ball, "model", model);
        Kit.Set(ball, "trail", trail);
        Kit.Set(ball, "clickableGizmo", Kit.Child<Animator>("ClickableGizmo", ballGo.transform));
        Kit.Set(ball, "DiskAppear", Kit.Go("DiskAppear", ballGo.transform));
        // The ice block is a child mesh with its own Disolve. HostRunner reads the ball's
        // "iceBlock" field and reports the ball as frozen while this object is active.
        GameObject ice = Kit.Mesh("IceBlock", ballGo.transform, "Ice").gameObject;
        ice.AddComponent<Disolve>();
        Kit.Set(ball, "iceBlock", ice);
        GameObject warp = Kit.Go("Warp", ballGo.transform);
        Kit.Mesh("WarpMesh", warp.transform, "Warp");
        Kit.Set(ball, "warp", warp);
        Kit.Set(ball, "maxVelocity", 40f);
        var hits = ballGo.AddComponent<HitDetector>();
        Kit.Set(hits, "ball", ball);
        Kit.Set(hits, "HitAnimation", Effect("HitEffect", 0.5f));
        Kit.Set(hits, "SideAnimation", Effect("SideHitEffect", 0.5f));
        // Set straight on the field, unlike the values above, which Kit.Set assigns by string
        // name.
        hits.limitAngle = 45f;

        // Goals, walls and the two stone walls: what the ball bounces on or scores in.
        GameObject wallHit = Engine.BuildAsset(() => Kit.Go("WallHit"));
        // Goal centres sit 1.5 behind the end lines, at z = +26.5 and z = -26.5. With a depth of
        // 2, each trigger spans |z| 25.5..27.5.
        var goalLeft = AddGoal("GoalLeft", TeamSide.Left, HalfLength + 1.5f);
        var goalRight = AddGoal("GoalRight", TeamSide.Right, -HalfLength - 1.5f);
        // Each end wall covers one side of the mouth: endLength = 15 - 5 = 10 and endX = (15 + 5)
        // / 2 = 10. A piece centred at x = ±10 therefore covers |x| from 5 to 15 and leaves |x| <
        // 5 open.
        float endLength = HalfWidth - Mouth, endX = (HalfWidth + Mouth) / 2;
        // The order matters, because collidersToCheck below names walls[0] to walls[5] by index.
        // End walls stand at |z| = 25.5 with thickness 1, covering |z| 25..26. Side walls at |x| =
        // 15.5 run 2 × 25 + 2 = 52 long, so they reach |z| = 26 and close the corners.
        Collider[] walls =
        {
            AddWall("WallEndLeftA", new Vector3(-endX, 0, HalfLength + 0.5f), 90, endLength, border, wallHit),
            AddWall("WallEndLeftB", new Vector3(endX, 0, HalfLength + 0.5f), 90, endLength, border, wallHit),
            AddWall("WallEndRightA", new Vector3(-endX, 0, -HalfLength - 0.5f), 90, endLength, border, wallHit),
            AddWall("WallEndRightB", new Vector3(endX, 0, -HalfLength - 0.5f), 90, endLength, border, wallHit),
            AddWall("WallSideA", new Vector3(-HalfWidth - 0.5f, 0, 0), 0, 2 * HalfLength + 2, border, wallHit),
            AddWall("WallSideB", new Vector3(HalfWidth + 0.5f, 0, 0), 0, 2 * HalfLength + 2, border, wallHit),
        };
        // Stone walls wait at x = 60, outside the 30-wide field, at |z| = 25 - 3 = 22. HostRunner
        // reports one as up only once |x| < 15.
        Collider stoneLeft = AddStoneWall("StoneWallLeft", HalfLength - 3, wallHit);
        Collider stoneRight = AddStoneWall("StoneWallRight", -HalfLength + 3, wallHit);
        // Ten colliders in all: both goals, the six walls and both stone walls. The stone walls
        // are included even while they sit off the field.
        Kit.Set(ball, "collidersToCheck", new Collider[] { goalLeft, goalRight, walls[0], walls[1], walls[2], walls[3], walls[4], walls[5], stoneLeft, stoneRight });

        // Players and teams: four kittens a team under its Team object; the CPU's team holds AIController.
        GameObject teams = Kit.Go("Teams");
        // Players are made before their teams because AddTeam sets player.Team and hands the
        // player to every kitten.
        game.LeftPlayer = AddPlayer("LeftPlayer");
        game.RightPlayer = AddPlayer("RightPlayer");
        // A sign of +1 keeps the spot z values positive for the left team; -1 mirrors them into z
        // < 0 for the right team.
        Team left = AddTeam("LeftTeam", teams.transform, TeamSide.Left, game, game.LeftPlayer, 1);
        Team right = AddTeam("RightTeam", teams.transform, TeamSide.Right, game, game.RightPlayer, -1);
        var ai = right.gameObject.AddComponent<AIController>();
        Kit.Set(ai, "gameManager", game);
        Kit.Set(ai, "ball", ball);

        // Camera (main, with the post-render hook the Voronoi region is drawn from) and light.
        GameObject camGo = Kit.Go("Main Camera", null, new Vector3(0, 60, 0));
        camGo.tag = "MainCamera";
        camGo.transform.rotation = Quaternion.Euler(90, 0, 0);
        camGo.AddComponent<Camera>();
        var cam = camGo.AddComponent<CameraMove>();
        cam.ball = ball;
        cam.game = game;
        cam.MovePosition = new Vector3(0, 60, 0);
        cam.MoveRotation = new Vector3(90, 0, 0);
        // The pan box spans x -20..20, y 20..70 and z -30..30. It contains the starting pose and
        // the whole 30 × 50 field in plan.
        cam.PanAndMoveBounds = new Bounds(new Vector3(0, 45, 0), new Vector3(40, 50, 60));
        cam.MatchPosition = new Vector3(-32, 26, 0);
        // The match view looks along +x, pitched 38 degrees down. From (-32, 26, 0) that line
        // meets y = 0 about 26 / tan 38° ≈ 33 units ahead, near x ≈ 1, the field's centre line.
        cam.MatchRotation = new Vector3(38, 90, 0);
        // Extent around the match position: x -42..-22, y 16..36, z -20..20.
        cam.MatchBounds = new Bounds(new Vector3(-32, 26, 0), new Vector3(20, 20, 40));
        // The same PostRenderHandler is handed to the Voronoi diagram further down. HostRunner
        // reads its mustCallPostRender flag to report a drawn region.
        var postRender = camGo.AddComponent<PostRenderHandler>();
        Kit.Set(game, "cam", cam);
        Kit.Set(game, "ball", ball);
        // The light is placed at height 30, and no rotation is set here.
        Kit.Set(game, "defaultLight", Kit.Go("Directional Light", null, new Vector3(0, 30, 0)).AddComponent<Light>());

        // Voronoi regions: the kittens' parent, the fence pool's container and prefab, the region's materials.
        GameObject fence = Engine.BuildAsset(() =>
        {
            // Built once as an asset. The diagram receives it as fencePrefab, together with an
            // empty Fences object for its pool.
            GameObject go = Kit.Go("Fence");
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material("Fence");
            go.AddComponent<Tinter>();
            return go;
        });
        // Receives the Teams object, whose children are both teams and, below them, all eight
        // kittens.
        Kit.Set(voronoi, "players", teams);
        Kit.Set(voronoi, "fenceSet", Kit.Go("Fences"));
        Kit.Set(voronoi, "fencePrefab", fence);
        // Region fills use 50% alpha; the fence colours below reuse the same RGB at full alpha.
        // Field names go in as strings spelled as the component's fields, so the compiler does not
        // check them.
        Kit.Set(voronoi, "drawMaterialLeft", Kit.Mat("RegionLeft", new Color(0.3f, 0.6f, 1f, 0.5f)));
        Kit.Set(voronoi, "drawMaterialRight", Kit.Mat("RegionRight", new Color(1f, 0.3f, 0.3f, 0.5f)));
        Kit.Set(voronoi, "drawMaterialIlegal", Kit.Mat("RegionIllegal", new Color(0.5f, 0.5f, 0.5f, 0.5f)));
        Kit.Set(voronoi, "postRenderHandler", postRender);
        Kit.Set(voronoi, "fenceColorLeft", new Color(0.3f, 0.6f, 1f, 1f));
        Kit.Set(voronoi, "fenceColorRight", new Color(1f, 0.3f, 0.3f, 1f));
        Kit.Set(voronoi, "fenceColorIlegal", new Color(0.5f, 0.5f, 0.5f, 1f));

        // The stadium's score boards.
        var boards = Kit.Go("Boards").AddComponent<BoardsController>();
        boards.m_FrontBoardRenderers = new Renderer[] { Kit.Mesh("FrontBoard", boards.transform, "Boards") };
        // An empty array rather than null, so the boards component gets no lateral renderers.
        boards.m_LateralBoardRenderers = new Renderer[0];

        // Networking objects: they remove themselves unless the match is played over a network.
        GameObject container = Kit.Go("Networking");
        // GameNetwork and BallNetwork are children of the Networking container, which the network
        // manager also receives as networkingContainer.
        var gameNet = Kit.Child<GameNetwork>("GameNetwork", container.transform);
        gameNet.gameManager = game;
        var ballNet = Kit.Child<BallNetwork>("BallNetwork", container.transform);
        Kit.Set(ballNet, "ball", ball);
        Kit.Set(gameNet, "ball", ballNet);
        Kit.Set(gameNet, "leftPlayer", PlayerNet("LeftPlayerNetwork", container.transform, game, game.LeftPlayer));
        Kit.Set(gameNet, "rightPlayer", PlayerNet("RightPlayerNetwork", container.transform, game, game.RightPlayer));
        GameObject managerGo = Kit.Go("NetworkManager");
        managerGo.AddComponent<MyNetworkDiscovery>();
        var manager = managerGo.AddComponent<MyNetworkManager>();
        Kit.Set(manager, "gameManagerNet", gameNet);
        Kit.Set(manager, "networkingContainer", container);

        // The composer lists only the GameUI scene, the one additive scene named for this match.
        var composer = Kit.Go("SceneComposer").AddComponent<GameSceneComposer>();
        Kit.Set(composer, "scenes", new[] { UIScene });
        Kit.Set(composer, "game", game);
        // Called after every object of the scene above exists.
        Kit.AutoFill("game");
    }

    /// <summary>A hit effect prefab: its animation plays once and DestroyAnimationObject removes it.</summary>
    static GameObject Effect(string name, float length)
    {
        return Engine.BuildAsset(() =>
        {
            GameObject go = Kit.Go(name);
            // Declares one state named after the prefab, lasting the given length, with a
            // DestroyAnimationObject attached. The first argument is null here, while the kitten
            // model passes "Shoot".
            go.AddComponent<Animator>().DeclareState(null, name, length, new DestroyAnimationObject());
            return go;
        });
    }

    static Collider AddGoal(string name, TeamSide side, float z)
    {
        GameObject go = Kit.Go(name, null, new Vector3(0, 0, z));
        go.AddComponent<Goal>().Team = side;
        Kit.Go("GoalEffect", go.transform).SetActive(false);
        // A trigger box 2 × 5 = 10 wide, exactly the mouth, 2 high and 2 deep.
        return Kit.Box(go, new Vector3(2 * Mouth, 2, 2), true);
    }

    /// <summary>A wall: its normal (WallCollider) is its right vector, so an end wall is turned 90 degrees.</summary>
    static Collider AddWall(string name, Vector3 position, float yaw, float length, int layer, GameObject hit)
    {
        GameObject go = Kit.Go(name, null, position);
        // At yaw 0 the box's long local z axis runs along the field; yaw 90 swings it along x, so
        // the end walls lie across the field.
        go.transform.rotation = Quaternion.Euler(0, yaw, 0);
        go.layer = layer;
        Kit.Set(go.AddComponent<WallCollider>(), "wallHitAnimation", hit);
        // The box is 1 thick, 2 high and length long, and is not a trigger. The returned Collider
        // is what the ball's collidersToCheck list holds.
        return Kit.Box(go, new Vector3(1, 2, length), false);
    }

    /// <summary>A stone wall waiting off the field; the power moves it to x = 0 in front of its team's goal.</summary>
    static Collider AddStoneWall(string name, float z, GameObject hit)
    {
        GameObject go = Kit.Go(name, null, new Vector3(60, 0, z));
        // Turned 90 degrees like the end walls, so its long side runs across the goal mouth.
        go.transform.rotation = Quaternion.Euler(0, 90, 0);
        Kit.Set(go.AddComponent<WallCollider>(), "wallHitAnimation", hit);
        // Length 2 × 5 + 2 = 12. Once moved to x = 0 it covers |x| < 6, one unit past each post of
        // the 10-wide mouth.
        var box = Kit.Box(go, new Vector3(1, 2, 2 * Mouth + 2), false);
        // StoneWallAuxiliar gets the wall's own Disolve and the same box returned to the ball, so
        // it acts on the collider the ball checks.
        var aux = go.AddComponent<StoneWallAuxiliar>();
        aux.disolve = go.AddComponent<Disolve>();
        aux.blockedCollider = box;
        // The visible rock is a child mesh with its own Animator and StoneSfx, separate from the
        // collider on the parent.
        GameObject rock = Kit.Mesh("Rock", go.transform, "Stone").gameObject;
        rock.AddComponent<Animator>();
        rock.AddComponent<StoneSfx>();
        return box;
    }

    static Player AddPlayer(string name)
    {
        // A bare Player object; its Team is set later, in AddTeam.
        return Kit.Go(name).AddComponent<Player>();
    }

    static PlayerNetwork PlayerNet(string name, Transform parent, Game game, Player player)
    {
        // Made as a child of the Networking container and given the same Game and Player the local
        // match uses.
        var net = Kit.Child<PlayerNetwork>(name, parent);
        Kit.Set(net, "gameManager", game);
        Kit.Set(net, "player", player);
        return net;
    }

    /// <summary>A team and its four kittens, placed as Game places them for four (side: +1 plays in z &gt; 0).</summary>
    static Team AddTeam(string name, Transform parent, TeamSide side, Game game, Player player, int sign)
    {
        var team = Kit.Go(name, parent).AddComponent<Team>();
        team.Side = side;
        team.game = game;
        // Links player to team; each kitten made below also keeps the player.
        player.Team = team;
        // Spot layout for one team, written for z > 0: one kitten at z 5, two side by side at z
        // 10, and one at z 17, nearest its own goal at 25. For the right team (-3, 0, 10) becomes
        // (-3, 0, -10); x is not mirrored.
        Vector3[] spots = { new Vector3(0, 0, 5), new Vector3(-3, 0, 10), new Vector3(3, 0, 10), new Vector3(0, 0, 17) };
        // Names run KittenL1..KittenL4 and KittenR1..KittenR4, and HostRunner prints kittens by
        // these names.
        string letter = side == TeamSide.Left ? "L" : "R";
        for (int i = 0; i < spots.Length; i++)
            AddKitten("Kitten" + letter + (i + 1), team.transform, new Vector3(spots[i].x, 0, spots[i].z * sign), side, player);
        return team;
    }

    /// <summary>A kitten (tag "Kitten"): a sphere for play and a trigger one for placing; its model (animator, body),
    /// planet, selection ring and effects.</summary>
    static void AddKitten(string name, Transform team, Vector3 position, TeamSide side, Player player)
    {
        GameObject go = Kit.Go(name, team, position);
        go.tag = "Kitten";
        // Left kittens turn 180 degrees about y, so their forward axis points toward -z, the goal
        // they attack. Right kittens keep yaw 0 and face +z.
        if (side == TeamSide.Left) go.transform.rotation = Quaternion.Euler(0, 180, 0);
        var kitten = go.AddComponent<Kitten>();
        kitten.team = side;
        kitten.Player = player;
        // The play sphere has radius 1 and passes false; the placing one is 1.2, so it encloses
        // the play sphere by 0.2.
        Kit.Set(kitten, "simulationCollider", Kit.Sphere(go, 1f, false));
        Kit.Set(kitten, "editionCollider", Kit.Sphere(go, 1.2f, true));
        GameObject model = Kit.Go("Model", go.transform);
        // The Shoot state lasts 0.5 s and, unlike the hit effects, has no behaviour attached.
        model.AddComponent<Animator>().DeclareState("Shoot", "Shoot", 0.5f);
        model.AddComponent<KittenAnimController>();
        Kit.Child<SkinnedMeshRenderer>("Body", model.transform).sharedMaterial = new Material("CatCute");
        Kit.Mesh("Planet", go.transform, "Planet");
        GameObject selection = Kit.Go("Selection", go.transform);
        Kit.Mesh("Ring", selection.transform, "Selection");
        selection.AddComponent<Selection>();
        // The field receives the particle system's GameObject, not the ParticleSystem component.
        Kit.Set(kitten, "energyParticles", Kit.Child<ParticleSystem>("EnergyParticles", go.transform).gameObject);
        // HostRunner finds the "Mud" child by that exact name to tell mud from burned, so these
        // child names carry meaning.
        Kit.Set(kitten, "fireEffect", Kit.Go("Fire", go.transform));
        Kit.Set(kitten, "lianasEffect", Kit.Go("Lianas", go.transform));
        Kit.Set(kitten, "mudEffect", Kit.Go("Mud", go.transform));
    }

    // ---------------------------------------------------------------- GameUI

    public static void UI()
    {
        Transform canvas = Kit.Canvas("Canvas", true);
        BuildHUD(canvas);
        BuildPause(canvas);
        MenuScenes.BuildOptions(canvas);
        MenuScenes.BuildCredits(canvas);
        MenuScenes.BuildHowToPlay(canvas);
        BuildDebriefing(canvas);
        BuildMatchWon(canvas);
        BuildMatchLost(canvas);
        BuildGoalCelebration(canvas);
        BuildFieldSelector(canvas);
        MenuScenes.BuildPopUp(canvas);
        // The flags choose the pictures: SearchingOpponent gets an icon only, ConnectionLost an
        // icon and a wave, and the two waiting screens neither.
        Status<SearchingOpponent>(canvas, true, false);
        Status<WaitingOpponent>(canvas, false, false);
        Status<WaitingKickoff>(canvas, false, false);
        Status<ConnectionLost>(canvas, true, true);
        Kit.AutoFill(UIScene);
    }

    static void BuildHUD(Transform canvas)
    {
        // The HUD fills the whole canvas, 1080 × 1920 as HostRunner's visibility check takes it.
        var hud = Kit.Ui<InGameHUD>("HUD", canvas, 0, 0, Kit.CanvasWidth, Kit.CanvasHeight);
        Transform t = hud.transform;
        // Near the top edge: centre y 880 with height 80 spans 840..920 of the 960 half-height.
        Kit.Set(hud, "multiplayerTime", Kit.Txt("Time", t, "0.00", 0, 880, 200, 80));
        // NormalScores and EnergyScores below are two full-canvas groups whose score and name
        // texts sit at identical coordinates. The HUD holds each as a GameObject.
        RectTransform normal = Kit.Ui("NormalScores", t, 0, 0, Kit.CanvasWidth, Kit.CanvasHeight);
        Kit.Set(hud, "normalScores", normal.gameObject);
        // The discs hang on the HUD itself, not on either score group, so activating or
        // deactivating those groups leaves them as they are.
        Kit.Set(hud, "leftDisc", Kit.Img("LeftDisc", t, -360, 860, 160, 160).rectTransform);
        Kit.Set(hud, "rightDisc", Kit.Img("RightDisc", t, 360, 860, 160, 160).rectTransform);
        Kit.Set(hud, "scoreLeft", Kit.Txt("ScoreLeft", normal, "", -360, 860, 160, 80));
        Kit.Set(hud, "leftPlayerNameNormal", Kit.Txt("LeftName", normal, "", -360, 780, 300, 60));
        Kit.Set(hud, "scoreRight", Kit.Txt("ScoreRight", normal, "", 360, 860, 160, 80));
        Kit.Set(hud, "rightPlayerNameNormal", Kit.Txt("RightName", normal, "", 360, 780, 300, 60));

        RectTransform energy = Kit.Ui("EnergyScores", t, 0, 0, Kit.CanvasWidth, Kit.CanvasHeight);
        Kit.Set(hud, "energyScores", energy.gameObject);
        Kit.Set(hud, "energyScoreLeft", Kit.Txt("EnergyScoreLeft", energy, "", -360, 860, 160, 80));
        Kit.Set(hud, "leftPlayerNameEnergy", Kit.Txt("LeftNameEnergy", energy, "", -360, 780, 300, 60));
        Kit.Set(hud, "energyScoreRight", Kit.Txt("EnergyScoreRight", energy, "", 360, 860, 160, 80));
        Kit.Set(hud, "rightPlayerNameEnergy", Kit.Txt("RightNameEnergy", energy, "", 360, 780, 300, 60));
        // Faces exist only in the energy group, 120 units further out than the score texts at
        // ±360.
        hud.leftFace = Kit.Img("LeftFace", energy, -480, 860, 100, 100);
        hud.rightFace = Kit.Img("RightFace", energy, 480, 860, 100, 100);
        // Bars are centred at x = ±270, y = 700 and are 440 wide. The left spans -490..-50 and the
        // right 50..490, inside the 540 half-width.
        Kit.Set(hud, "leftEnergy", Energy("LeftEnergy", energy, -270));
        Kit.Set(hud, "rightEnergy", Energy("RightEnergy", energy, 270));

        // These buttons get null as their handler, unlike the pause screen's; the HUD receives
        // what Kit.Btn returns.
        Kit.Set(hud, "pauseButton", Kit.Btn("Pause", t, null, "[Pause]", 0, 760, 200, 100));
        Kit.Set(hud, "undoMoveButton", Kit.Btn("Undo", t, null, "[Undo]", -360, -850, 300, 120));
        Kit.Set(hud, "kickOffButton", Kit.Btn("KickOff", t, null, "[KickOff]", 360, -850, 300, 120));
        // The CPU-thinking notice sits low on the screen, with a gear image 250 out from its
        // centre on each side.
        RectTransform thinking = Kit.Ui("CPUThinking", t, 0, -700, 600, 100);
        Kit.Txt("Text", thinking, "[CPUThinking]");
        Kit.Set(hud, "cpuThinking", thinking.gameObject);
        Kit.Set(hud, "leftGear", Kit.Img("LeftGear", thinking, -250, 0, 80, 80).rectTransform);
        Kit.Set(hud, "rightGear", Kit.Img("RightGear", thinking, 250, 0, 80, 80).rectTransform);
    }

    /// <summary>An energy bar (a button when full) inside the CanvasGroup it turns on and off.</summary>
    static EnergyBar Energy(string name, Transform parent, float x)
    {
        // The CanvasGroup is on the wrapper. HostRunner treats anything under an enabled
        // CanvasGroup with alpha 0 as hidden, so a faded bar can't be clicked.
        RectTransform group = Kit.Ui(name + "Group", parent, x, 700, 440, 80);
        group.gameObject.AddComponent<CanvasGroup>();
        Image frame = Kit.Img(name, group, 0, 0, 440, 80);
        var bar = frame.gameObject.AddComponent<EnergyBar>();
        // The Button sits on the frame and forwards clicks to the bar's OnBarClicked.
        Button button = frame.gameObject.AddComponent<Button>();
        button.onClick.AddListener(bar.OnBarClicked);
        Kit.Set(bar, "bar", Kit.Img("Bar", frame.transform, 0, 0, 400, 40));
        Kit.Set(bar, "glow", Kit.Img("Glow", frame.transform, 0, 0, 440, 80));
        Kit.Set(bar, "limit", Kit.Img("Limit", frame.transform, 0, 0, 440, 80));
        Kit.Set(bar, "tutorialHand", Kit.Img("TutorialHand", frame.transform, 0, -80, 80, 80).gameObject);
        // Every child image, inactive ones included, stops catching the pointer, so only the frame
        // receives the press that the button turns into a click.
        foreach (Image i in frame.GetComponentsInChildren<Image>(true)) if (i != frame) i.raycastTarget = false;
        return bar;
    }

    static void BuildPause(Transform canvas)
    {
        var p = Kit.Screen<PauseScreen>(canvas);
        MenuScenes.Backdrop("Background", p.transform);
        // Content is 900 × 1400. The four buttons step down by 160 from y 300 to -180, leaving 40
        // between buttons 120 high.
        RectTransform content = Kit.Ui("Content", p.transform, 0, 0, 900, 1400);
        Kit.Set(p, "content", content);
        Kit.Txt("Title", content, "[Pause]", 0, 600);
        Kit.Btn("Resume", content, p.OnCloseClicked, "[Resume]", 0, 300, 500, 120);
        Kit.Btn("PlayAgain", content, p.OnPlayAgainClicked, "[PlayAgain]", 0, 140, 500, 120);
        Kit.Btn("Leave", content, p.OnHomeClicked, "[LeaveMatch]", 0, -20, 500, 120);
        Kit.Btn("Options", content, p.OnOptionsClicked, "[Options]", 0, -180, 500, 120);
        MenuScenes.Decorations(p);
    }

    static void BuildDebriefing(Transform canvas)
    {
        var d = Kit.Screen<Debriefing>(canvas);
        Transform t = d.transform;
        // Lights and the gem panel ignore the pointer, so they don't take presses meant for the
        // buttons.
        Image lights = Kit.Img("Lights", t, 0, 300, 1200, 1200);
        lights.raycastTarget = false;
        d.Lights = lights.rectTransform;
        // Title, info, gems and turbine are children of the rocket, so they move with it.
        d.rocket = Kit.Ui("Rocket", t, 0, 300, 700, 700);
        Kit.Txt("Title", d.rocket, "[MatchOver]", 0, 250);
        Kit.Set(d, "info", Kit.Txt("Info", d.rocket, "", 0, 100));
        Image gems = Kit.Img("GemsPanel", d.rocket, 0, -100, 500, 120);
        gems.raycastTarget = false;
        Kit.Set(d, "gemsPanel", gems);
        Kit.Set(d, "gemsInfo", Kit.Txt("GemsInfo", gems.transform, ""));
        d.m_turbines = new[] { Kit.Ui<Animator>("Turbine", d.rocket, 0, -350, 100, 100) };
        // The buttons row is full width at y -600, so its rows at local y 100 and -80 land at -500
        // and -680.
        d.buttons = Kit.Ui("Buttons", t, 0, -600, Kit.CanvasWidth, 400);
        Kit.Btn("Replay", d.buttons, d.OnPlayAgainClicked, "[Replay]", -250, 100);
        Kit.Btn("Next", d.buttons, d.OnNextClicked, "[Next]", 250, 100);
        Kit.Btn("Home", d.buttons, d.OnHomeClicked, "[Home]", 0, 100, 200, 120);
        Kit.Btn("Facebook", d.buttons, d.OnFacebookClicked, "[Facebook]", -250, -80);
        Kit.Btn("Twitter", d.buttons, d.OnTwitterClicked, "Twitter", 250, -80);
    }

    static void BuildMatchWon(Transform canvas)
    {
        var w = Kit.Screen<MatchWon>(canvas);
        RectTransform message = Kit.Ui("Message", w.transform, 0, 200, 800, 300);
        Kit.Txt("Text", message, "[YouWin]", 0, 0, 800, 300);
        Kit.Set(w, "message", message);
        // The CanvasGroup goes on the Lights container, so its alpha covers both light images at
        // once.
        Kit.Set(w, "lights", Lights(w.transform).gameObject.AddComponent<CanvasGroup>());
        RectTransform stars = Kit.Ui("Stars", w.transform, 0, 0, 100, 100);
        for (int i = 0; i < 6; i++) Kit.Img("Star" + (i + 1), stars, 0, 0, 60, 60).raycastTarget = false;
        Kit.Set(w, "stars", stars);
    }

    static RectTransform Lights(Transform parent)
    {
        // A 1200 × 1200 container at y 200 with two full-size images, neither of which catches the
        // pointer.
        RectTransform lights = Kit.Ui("Lights", parent, 0, 200, 1200, 1200);
        // GoalCelebration reads these two as GetChild(0) and GetChild(1), so they must stay the
        // container's first two children, in this order.
        Kit.Img("Lights1", lights, 0, 0, 1200, 1200).raycastTarget = false;
        Kit.Img("Lights2", lights, 0, 0, 1200, 1200).raycastTarget = false;
        return lights;
    }

    static void BuildMatchLost(Transform canvas)
    {
        var l = Kit.Screen<MatchLost>(canvas);
        // The field receives the Text's RectTransform, not the Text.
        Kit.Set(l, "message", Kit.Txt("Message", l.transform, "[YouLose]", 0, 500, 800, 300).rectTransform);
        Image lights = Kit.Img("Lights", l.transform, 0, 200, 1200, 1200);
        lights.raycastTarget = false;
        Kit.Set(l, "lights", lights);
        Kit.Set(l, "sadKittenAnimator", Kit.Ui<Animator>("SadKitten", l.transform, 0, -200, 400, 400));
    }

    static void BuildGoalCelebration(Transform canvas)
    {
        var g = Kit.Screen<GoalCelebration>(canvas);
        RectTransform lights = Lights(g.transform);
        Kit.Set(g, "lights", new Transform[] { lights.GetChild(0), lights.GetChild(1) });
        Kit.Txt("Text", g.transform, "[Goal]", 0, 400, 800, 200);
        Kit.Set(g, "leftKing", King("LeftKing", g.transform, -300));
        Kit.Set(g, "rightKing", King("RightKing", g.transform, 300));
    }

    static GameObject King(string name, Transform parent, float x)
    {
        // A 300 × 400 container at y -300 with an Animator model child of the same size; the
        // caller gets the container.
        RectTransform king = Kit.Ui(name, parent, x, -300, 300, 400);
        Kit.Ui<Animator>("Model", king, 0, 0, 300, 400);
        return king.gameObject;
    }

    static void BuildFieldSelector(Transform canvas)
    {
        var f = Kit.Screen<RandomFieldSelector>(canvas);
        Kit.Txt("Title", f.transform, "[ChoosingField]", 0, 600, 800, 120);
        // Two fields side by side at x = ±250, each with a mouth image 300 below it.
        Image[] fields = { Kit.Img("FieldLeft", f.transform, -250, 0, 400, 400), Kit.Img("FieldRight", f.transform, 250, 0, 400, 400) };
        Image[] mouths = { Kit.Img("MouthLeft", f.transform, -250, -300, 200, 100), Kit.Img("MouthRight", f.transform, 250, -300, 200, 100) };
        Kit.Set(f, "fields", fields);
        Kit.Set(f, "mouths", mouths);
        // The 420 frame is 20 larger than a 400 field and starts over FieldLeft at x = -250.
        Kit.Set(f, "selected", Kit.Img("Selected", f.transform, -250, 0, 420, 420).gameObject);
        // Every image, inactive ones included, ignores the pointer, and the screen builds no
        // button, so nothing on it takes a press.
        foreach (Image i in f.GetComponentsInChildren<Image>(true)) i.raycastTarget = false;
    }

    /// <summary>A networking notice: its message, a button the game sets, and the pictures that move.</summary>
    static void Status<T>(Transform canvas, bool image, bool wave) where T : NetworkingStatus
    {
        var s = Kit.Screen<T>(canvas);
        MenuScenes.Backdrop("Background", s.transform);
        Text message = Kit.Txt("Message", s.transform, "", 0, 200, 900, 200);
        // The field receives the LocalizedText added to the message object, not the Text itself.
        Kit.Set(s, "text", message.gameObject.AddComponent<SmartLocalization.Editor.LocalizedText>());
        Kit.Set(s, "button", Kit.Btn("Back", s.transform, null, "[Back]", 0, -600, 400, 120));
        // Icon and wave occupy the same 200 × 200 spot at y 500.
        if (image) Kit.Set(s, "image", Kit.Img("Icon", s.transform, 0, 500, 200, 200));
        if (wave) Kit.Set(s, "wave", Kit.Img("Wave", s.transform, 0, 500, 200, 200));
    }
}
