/*
 * Runs the computer team's turn. Initialize collects this object's child kittens and builds two
 * weighted heuristic lists, and MakeAIMoves rolls against the weights of one list and starts the
 * chosen coroutine. While sampling is on, FixedUpdate records ball positions inside a bounded
 * area, and the targeted heuristics move one kitten onto a random recorded point, falling back to
 * a random single-kitten move. The heuristic coroutines block the ball, may start 1.5-second
 * DOTween moves that redraw the Voronoi display, wait 2.5 seconds, then restore the ball and the
 * team display and report OnAIMoveFinished to the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;


public class AIController : MonoBehaviour
{
    [SerializeField]
    private Game gameManager;
    [SerializeField]
    private Ball ball; 

    /// <summary>
    /// Only this object's child kittens are moved, while allKittens holds every kitten in the
    /// scene, so spacing checks keep clear of both teams.
    /// </summary>
    private Kitten[] kittens;
    private Kitten[] allKittens;

    /// <summary>
    /// Minimum seconds between two ball samples in FixedUpdate, so at most about ten positions are
    /// stored per second.
    /// </summary>
    private float SAMPLING_TIME = 0.1f;
    private bool isSamplingBall;
    private float lastSamplingTime;
    /// <summary>
    /// Candidate target points for the heuristics: emptied by StartBallSampling, filled by
    /// FixedUpdate and read at a random index.
    /// </summary>
    private List<Vector3> ballPositions;
    /// <summary>
    /// A targeted move shorter than this distance is rejected and another sample is tried.
    /// </summary>
    private float MIN_MAG_DIFFERENCE = 0.6f;

    /// <summary>
    /// Samples are kept only while the ball is within these absolute bounds on z and x.
    /// </summary>
    private float MAX_Z_POS = 18.5f;
    private float MAX_X_POS = 12f;

    /// <summary>
    /// Set in Initialize to the first kitten's starting yaw minus and plus 30 degrees, and used to
    /// clamp every random rotation.
    /// </summary>
    private float minRotAngle;
    private float maxRotAngle;

    /// <summary>
    /// Static, so it is shared by every controller; it starts as "Human" and is overwritten with
    /// the name of each heuristic that runs, or with "RandomSingleCatRotation".
    /// </summary>
    private static string currentStrategy = "Human";
    public static string CurrentStrategy
    {
        get { return currentStrategy; }
        set { currentStrategy = value; }
    }

    private delegate void AIMethod();

    /// <summary>
    /// Pairs a turn routine with the name shown through CurrentStrategy and its weight in the roll.
    /// </summary>
    private struct AIHeuristic
    {
        public AIMethod method;
        public string name;
        public int p; //Probability of choosing the heuristic

        public long goalsCount;
        public long turnsCount;

        public AIHeuristic(AIMethod method, string name, int p, long goalsCount, long turnsCount)
        {
            this.method = method;
            this.name = name;
            this.p = p;
            this.goalsCount = goalsCount;
            this.turnsCount = turnsCount;
        }
    }
    
    private List<AIHeuristic> defenseHeuristics;
    private List<AIHeuristic> attackHeuristics;

    private FixedVector2 goalPosition;

    /// <summary>
    /// Must run before any member that reads kittens or ballPositions, StartBallSampling included,
    /// since the list is created here. Needs at least one child kitten, because kittens[0] sets the
    /// rotation limits.
    /// </summary>
    public void Initialize()
    {
        kittens = GetComponentsInChildren<Kitten>();
        allKittens = FindObjectsOfType<Kitten>();

        ballPositions = new List<Vector3>();

        minRotAngle = kittens[0].transform.eulerAngles.y - 30f;
        maxRotAngle = kittens[0].transform.eulerAngles.y + 30;

        //THIS ORDER MATTERS!
        defenseHeuristics = new List<AIHeuristic>();
        // Defence weights sum to 100, so NoMove at 80 leaves a defending turn without a move four
        // times in five.
        defenseHeuristics.Add(new AIHeuristic(new AIMethod(this.TryToBlockTrayectory), "TryToBlockTrayectory", 5, 0, 0));
        defenseHeuristics.Add(new AIHeuristic(new AIMethod(this.BringFarestCatCloser), "BringFarestCatCloser", 5, 0, 0));
        defenseHeuristics.Add(new AIHeuristic(new AIMethod(this.MoveLastCatThatTouchedTheBall), "MoveLastCatThatTouchedTheBall", 5, 0, 0));
        defenseHeuristics.Add(new AIHeuristic(new AIMethod(this.MakeSingleRandomMove), "MakeSingleRandomMove", 5, 0, 0));
        defenseHeuristics.Add(new AIHeuristic(new AIMethod(this.NoMove), "NoMove", 80, 0, 0));

        attackHeuristics = new List<AIHeuristic>();
        // Attack weights also sum to 100, with half of the rolls going to MakeSingleRandomMove.
        attackHeuristics.Add(new AIHeuristic(new AIMethod(this.TryToBlockTrayectory), "TryToBlockTrayectory", 20, 0, 0));
        attackHeuristics.Add(new AIHeuristic(new AIMethod(this.BringFarestCatCloser), "BringFarestCatCloser", 15, 0, 0));
        attackHeuristics.Add(new AIHeuristic(new AIMethod(this.MoveLastCatThatTouchedTheBall), "MoveLastCatThatTouchedTheBall", 15, 0, 0));
        attackHeuristics.Add(new AIHeuristic(new AIMethod(this.MakeSingleRandomMove), "MakeSingleRandomMove", 50, 0, 0));




    }
    
#region HeuristicsAI

    /// <summary>
    /// Weighted pick: the roll is reduced by each weight in list order until it drops to zero or
    /// below. With the defence weights 5, 5, 5, 5, 80, a roll of 12 goes 12, 7, 2, -3 and chooses
    /// MoveLastCatThatTouchedTheBall.
    /// </summary>
    public void MakeAIMoves(bool attacking)
    {
        DebugUtils.Log(attacking);
        List<AIHeuristic> heuristics = attacking ? attackHeuristics : defenseHeuristics;
        int probSum = 0;

        foreach (var h in heuristics)
        {
            probSum += h.p;
        }

        // The integer Random.Range excludes its upper bound, so the roll lies in 1..probSum and
        // every weight unit has the same chance.
        int roll = Random.Range(1, probSum + 1);

        for (int i = 0; i < heuristics.Count; i++)
        {
            roll -= heuristics[i].p;
            if (roll <= 0)
            {
                CurrentStrategy = heuristics[i].name;
                SoundManager.Instance.PlaySfx("cpu_loading");
                heuristics[i].method();
                return;
            }
        }
    }
#endregion

    private void MakePredictorMove() {
        DebugUtils.Log("MakePredictorMove()");
        StartCoroutine(MakePredictorMoveRoutine());
    }

    private IEnumerator MakePredictorMoveRoutine() {
        ball.IsInteractive = false;

        Kitten kitten;
        do {
            kitten = kittens[Random.Range(0, kittens.Length)];
        } while(!kitten.isActiveAndEnabled);

        Vector3 posIni = kitten.transform.position;
        Vector3 rotIni = kitten.transform.rotation.eulerAngles;

        Vector3 newPos, newRot = Vector3.zero;
        do {
            //Reset gameObject prediction
            kitten.transform.position = posIni;
            kitten.transform.rotation = Quaternion.Euler(rotIni);
            yield return new WaitForEndOfFrame();

            newPos.x = Random.Range(-12f, 12f);
            newPos.y = kitten.transform.position.y;
            newPos.z = Random.Range(-20f, -3f);

            //if touches with ball
            if (TouchesBall(newPos)) continue;

            //if touches other kitten
            if (TouchesOtherKitten(newPos, kitten)) continue;

            //Rotation
            newRot.x = 0f;
            newRot.y = Mathf.Clamp(Random.Range(-45f, 45f), minRotAngle, maxRotAngle);
            newRot.z = 0f;

            //Update cat
            kitten.transform.position = newPos;
            kitten.transform.rotation = Quaternion.Euler(newRot);
            kitten.UpdateModelPosDir();

        } while(gameManager.PredictGoal() != TeamSide.None);

        kitten.transform.position = posIni;
        kitten.transform.rotation = Quaternion.Euler(rotIni);

        gameManager.ShowTeamDisabledExceptGivenCat(kitten, kittens, true);

        kitten.transform.DOMove(newPos, 1.5f)
            .OnUpdate(() => { OnKittenUpdate(kitten); })
            .OnComplete(() => { gameManager.Voronoi.StopDrawingVoronoiRegion(); });

        kitten.transform.DORotate(newRot, 1.5f);

        yield return new WaitForSeconds(2.5f);

        ball.IsInteractive = true;
        gameManager.ShowTeamDisabledExceptGivenCat(null, kittens, false);
        gameManager.OnAIMoveFinished();
    }

    /// <summary>
    /// A point is blocked when it lies within 4.6 units of any other kitten of either team. The
    /// moving kitten is skipped, so its current spot doesn't block its own move.
    /// </summary>
    private bool TouchesOtherKitten(Vector3 position, Kitten kitten) {
        foreach(Kitten otherKitten in allKittens) {
            if(otherKitten == kitten) continue;

            float dist = (otherKitten.transform.position - position).magnitude;

            if (dist < 4.6f)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Emptying the list means each turn's targets come only from the ball's path since this call.
    /// </summary>
    public void StartBallSampling() {
        DebugUtils.Log("StartBallSampling()");
        isSamplingBall = true;
        lastSamplingTime = 0f;
        ballPositions.Clear();
    }

    /// <summary>
    /// The samples are kept after stopping, so the next heuristic can still read them.
    /// </summary>
    public void StopBallSampling() {
        DebugUtils.Log("StopBallSampling() --> Count: " + ballPositions.Count);
        isSamplingBall = false;
    }

    public void MakeRandomMoves() {
        DebugUtils.Log("MakeRandomMoves()");
        StartCoroutine(RandomMovesRoutine());
    }

    /// <summary>
    /// Gives each kitten up to 15 random translations, rotating it only when one starts, with half
    /// a second between kittens. The ball stays non-interactive until every kitten has had its
    /// turn.
    /// </summary>
    private IEnumerator RandomMovesRoutine() {
        ball.IsInteractive = false;

        for (int j = 0; j < kittens.Length; j++)
        {
            Kitten kitten = kittens[j];

            int moveTry = 15;
            while (moveTry > 0)
            {
                if (RandomTranslate(kitten))
                {

                    RandomRotate(kitten);
                    break;
                }

                moveTry--;
            }

            yield return new WaitForSeconds(.5f);
        }

        ball.IsInteractive = true;
        //Cuando termina el turno del AI, se vulve clickeable la bola.
        ball.TurnClickable(true);
        ball.TurnClickable(false);
    }

    /// <summary>
    /// Picks a random active kitten and tries up to 30 random translations. The draw repeats until
    /// it finds an active and enabled kitten, so at least one must exist.
    /// </summary>
    private void RandomSingleCatMove()
    {
        Kitten kitten;
        do
        {
            kitten = kittens[Random.Range(0, kittens.Length)];
        } while (!kitten.isActiveAndEnabled);
        
        for (int i = 0; i < 30; i++) {

            if (RandomTranslate (kitten)) {
                gameManager.ShowTeamDisabledExceptGivenCat (kitten, kittens, true);
                RandomRotate (kitten);
                return;
            }
        }

        // When all 30 attempts fail, only a rotation is made, through its own coroutine with its
        // own 2.5-second wait.
        MakeSingleRandomRotation();
    }

    /// <summary>
    /// Returns true only when a tween has been started; the caller then rotates the kitten. The
    /// offset is up to 4 units on x and 5 on z.
    /// </summary>
    private bool RandomTranslate(Kitten kitten)
    {
        Vector3 targetPos = kitten.transform.position;
        targetPos.x += Random.Range(-4f, 4f);
        targetPos.z += Random.Range(-5f, 5f);

        if (TouchesBall(targetPos)) return false;

        // Steps shorter than 1.2 units count as no move.
        if ((targetPos - kitten.transform.position).magnitude < 1.2f) return false;

        //if touches other kitten
        if (TouchesOtherKitten(targetPos, kitten))
            return false;

        //Test if it's a allowed move
        if (gameManager.IsLegalMove(kitten, targetPos))
        {
            kitten.transform.DOMove(targetPos, 1.5f)
                .OnUpdate(() => { OnKittenUpdate(kitten); })
                .OnComplete(() => { gameManager.Voronoi.StopDrawingVoronoiRegion(); });

            return true;
        }

        return false;
    }

    /// <summary>
    /// Counts a point as touching the ball when it lies within 2.5 units of the world origin; the
    /// ball's current position is not read.
    /// </summary>
    private static bool TouchesBall(Vector3 targetPos)
    {
        return (targetPos.magnitude < 2.5f);
    }
        
    private void RandomRotate(Kitten kitten)
    {
        // Example: with a starting yaw of 10 degrees the limits are -20 and 40, so a roll of -45
        // becomes -20 and 45 becomes 40.
        float rotation = Mathf.Clamp(Random.Range(-45f, 45f), minRotAngle, maxRotAngle);
        kitten.transform.DORotate(new Vector3(0f, rotation, 0f), 1.5f);
    }

    /// <summary>
    /// Sampling pauses with the game, and Time.time, read inside FixedUpdate, advances in fixed
    /// steps.
    /// </summary>
    private void FixedUpdate()
    {
        if (isSamplingBall && !gameManager.IsPaused)
        {
            if (Time.time >= (lastSamplingTime + SAMPLING_TIME))
            {
                lastSamplingTime = Time.time;

                // Together these checks keep z between -18.5 and 0.5 and x between -12 and 12.
                if (ball.transform.position.z < 0.5f)
                {
                    if (Mathf.Abs(ball.transform.position.z) < MAX_Z_POS)
                    {
                        if (Mathf.Abs(ball.transform.position.x) < MAX_X_POS)
                        {
                            ballPositions.Add(ball.transform.position);
                        }
                    }
                }

            }
        }
    }

    private void TryToBlockTrayectory()
    {
        DebugUtils.Log("TryToBlockTrayectory()");
        StartCoroutine(TryToBlockRoutine());
    }

    /// <summary>
    /// For up to 30 tries, takes a random sampled point, finds the kitten of this team nearest to
    /// it and moves that kitten there if the point is clear and legal. If no try succeeds, it falls
    /// back to RandomSingleCatMove.
    /// </summary>
    private IEnumerator TryToBlockRoutine()
    {
        ball.IsInteractive = false;

        bool succeed = false;

        // With no ball samples there is no target, and the fallback below moves a random kitten.
        // The other routines that read ballPositions do the same.
        for (int i = 0; i < 30 && ballPositions.Count > 0; i++)
        {
            Kitten kitten = null;
            Vector3 targetPos = ballPositions[Random.Range(0, ballPositions.Count)];

            //Obtener el gato mas cercano al punto deseado
            float minDist = float.PositiveInfinity;

            // Squared distances rank the kittens the same as real ones without a square root, and
            // on a tie the earlier kitten is kept.
            for (int j = 0; j < kittens.Length; j++)
            {
                float dist2Pos = (kittens[j].transform.position - targetPos).sqrMagnitude;

                if (dist2Pos < minDist)
                {
                    minDist = dist2Pos;
                    kitten = kittens[j];
                }
            }

            //if touches with ball
            if (TouchesBall(targetPos)) continue;

            //if touches other kitten
            if (TouchesOtherKitten(targetPos, kitten)) continue;

            //Test if it's a allowed move
            if (kitten && gameManager.IsLegalMove(kitten, targetPos))
            {
                float dMag = (targetPos - kitten.transform.position).magnitude;

                // Example: a kitten 0.4 units from the point would barely move, so the try is
                // dropped.
                if (Mathf.Abs(dMag) < MIN_MAG_DIFFERENCE) continue;

                kitten.transform.DOMove(targetPos, 1.5f)
                    .OnUpdate(() => { OnKittenUpdate(kitten); })
                    .OnComplete(() => { gameManager.Voronoi.StopDrawingVoronoiRegion(); });

                // Highlights the moving kitten; the call with null and false after the wait
                // restores the whole team.
                gameManager.ShowTeamDisabledExceptGivenCat(kitten, kittens, true);
                RandomRotate(kitten);
                succeed = true;
                break;
            }
        }

        if (!succeed)
        {
            RandomSingleCatMove();
        }

        // The 2.5-second wait outlasts the 1.5-second tweens, so movement ends before the ball is
        // given back.
        yield return new WaitForSeconds(2.5f);

        ball.IsInteractive = true;
        gameManager.ShowTeamDisabledExceptGivenCat(null, kittens, false);
        gameManager.OnAIMoveFinished();
    }

    private void BringFarestCatCloser()
    {
        DebugUtils.Log("BringFarestCatCloser()");
        StartCoroutine(BringFarestCatRoutine());
    }

    /// <summary>
    /// Chooses the kitten with the largest sum of squared distances to the others. For kittens on a
    /// line at x 0, 1 and 5 the sums are 26, 17 and 41, so the kitten at 5 moves. It then follows
    /// the same target search and fallback as TryToBlockRoutine.
    /// </summary>
    private IEnumerator BringFarestCatRoutine()
    {
        ball.IsInteractive = false;
        
        //Buscar el gato mas lejano
        float maxDist = 0f;
        // Stays null if every sum is zero, that is when all kittens share one position, and the
        // fallback move is then used.
        Kitten farestKitten = null;
        for (int i = 0; i < kittens.Length; i++)
        {
            // Sums the squared distances from kitten i to all the others; the largest sum is the
            // farthest kitten.
            float dist2Kitten = 0f;
            for (int j = 0; j < kittens.Length; j++)
            {
                dist2Kitten += (kittens[i].transform.position - kittens[j].transform.position).sqrMagnitude;
            }

            if (dist2Kitten > maxDist)
            {
                maxDist = dist2Kitten;
                farestKitten = kittens[i];
            }
        }

        bool succeed = false;

        if (farestKitten && ballPositions.Count > 0)
        {
            for (int i = 0; i < 30; i++)
            {
                Vector3 targetPos = ballPositions[Random.Range(0, ballPositions.Count)];

                //if touches other kitten
                if (TouchesOtherKitten(targetPos, farestKitten))
                    continue;

                //if touches with ball
                if (TouchesBall(targetPos)) continue;

                //Test if it's a allowed move
                if (gameManager.IsLegalMove(farestKitten, targetPos))
                {
                    float dMag = (targetPos - farestKitten.transform.position).magnitude;

                    if (Mathf.Abs(dMag) < MIN_MAG_DIFFERENCE) continue;

                    farestKitten.transform.DOMove(targetPos, 1.5f)
                    .OnUpdate(() => { OnKittenUpdate(farestKitten); })
                    .OnComplete(() => { gameManager.Voronoi.StopDrawingVoronoiRegion(); });

                        gameManager.ShowTeamDisabledExceptGivenCat(farestKitten, kittens, true);
                    RandomRotate(farestKitten);
                    succeed = true;
                    break;
                }
            }
        }

        if (!succeed)
        {
            RandomSingleCatMove();
        }

        yield return new WaitForSeconds(2.5f);

        ball.IsInteractive = true;
        gameManager.ShowTeamDisabledExceptGivenCat(null, kittens, false);
        gameManager.OnAIMoveFinished();
    }

    /// <summary>
    /// Runs on every tween frame to keep the kitten's model and the Voronoi drawing in step with
    /// the moving transform.
    /// </summary>
    private void OnKittenUpdate(Kitten kitten)
    {
        kitten.UpdateModelPosDir();
        gameManager.Voronoi.Redraw();
        // The moving kitten's region is drawn only once either team has scored.
        if (gameManager.scoreLeftTeam > 0 || gameManager.scoreRightTeam > 0)
        {
            gameManager.Voronoi.IlegalFence(false);
            gameManager.Voronoi.DrawVoronoiRegion(kitten.SiteCoord, TeamSide.Right);
        }
    }

    private void MoveLastCatThatTouchedTheBall()
    {
        DebugUtils.Log("MoveLastCatThatTouchedTheBall()");
        StartCoroutine(MoveLastCatThatTouchedTheBallRoutine());
    }

    /// <summary>
    /// Moves the kitten that Ball.UpdatePhysics last recorded while it was dampening as a
    /// right-team kitten. The value carries over between turns, and while it is null, as before any
    /// such touch, the random fallback is used.
    /// </summary>
    private IEnumerator MoveLastCatThatTouchedTheBallRoutine()
    {
        ball.IsInteractive = false;

        bool succeed = false;

        if (ball.lastTouchedAIKitten && ballPositions.Count > 0)
        {
            for (int i = 0; i < 30; i++)
            {
                Vector3 targetPos = ballPositions[Random.Range(0, ballPositions.Count)];

                //if touches other kitten
                if (TouchesOtherKitten(targetPos, ball.lastTouchedAIKitten))
                    continue;

                //if touches with ball
                if (TouchesBall(targetPos))
                    continue;

                //Test if it's a allowed move
                if (gameManager.IsLegalMove(ball.lastTouchedAIKitten, targetPos))
                {
                    float dMag = (targetPos - ball.lastTouchedAIKitten.transform.position).magnitude;

                    if (Mathf.Abs(dMag) < MIN_MAG_DIFFERENCE) continue;

                    ball.lastTouchedAIKitten.transform.DOMove(targetPos, 1.5f)
                        .OnUpdate(() => { OnKittenUpdate(ball.lastTouchedAIKitten); })
                        .OnComplete(() => { gameManager.Voronoi.StopDrawingVoronoiRegion(); });

                    gameManager.ShowTeamDisabledExceptGivenCat(ball.lastTouchedAIKitten, kittens, true);
                    RandomRotate(ball.lastTouchedAIKitten);
                    succeed = true;
                    break;
                }
            }
        }

        if (!succeed)
        {
            RandomSingleCatMove();
        }

        yield return new WaitForSeconds(2.5f);

        ball.IsInteractive = true;
        gameManager.ShowTeamDisabledExceptGivenCat(null, kittens, false);
        gameManager.OnAIMoveFinished();
    }

    private void MakeSingleRandomMove()
    {
        DebugUtils.Log("MakeSingleRandomMove()");
        StartCoroutine(MakeSingleRandomMoveRoutine());
    }

    /// <summary>
    /// Makes one random single-kitten move and keeps the same timing and handoff as the targeted
    /// heuristics.
    /// </summary>
    private IEnumerator MakeSingleRandomMoveRoutine()
    {
        ball.IsInteractive = false;
        RandomSingleCatMove();
        yield return new WaitForSeconds(2.5f);
        ball.IsInteractive = true;
        gameManager.ShowTeamDisabledExceptGivenCat(null, kittens, false);
        gameManager.OnAIMoveFinished();
    }

    private void NoMove()
    {
        DebugUtils.Log("NoMove()");
        StartCoroutine(NoMoveRoutine());
    }

    /// <summary>
    /// Blocks the ball for the usual 2.5 seconds without moving anything, so the turn still ends
    /// through OnAIMoveFinished.
    /// </summary>
    private IEnumerator NoMoveRoutine()
    {
        ball.IsInteractive = false;
        yield return new WaitForSeconds(2.5f);
        ball.IsInteractive = true;
        gameManager.ShowTeamDisabledExceptGivenCat(null, kittens, false);
        gameManager.OnAIMoveFinished();
    }

    private void MakeSingleRandomRotation()
    {
        DebugUtils.Log("MakeSingleRandomRotation()");
        StartCoroutine(MakeSingleRandomRotationRoutine());
    }

    /// <summary>
    /// Gives the ball back and restores the team display after the same wait as the other routines.
    /// </summary>
    private IEnumerator MakeSingleRandomRotationRoutine()
    {
        ball.IsInteractive = false;
        RandomSingleCatRotation();
        yield return new WaitForSeconds(2.5f);
        ball.IsInteractive = true;
        gameManager.ShowTeamDisabledExceptGivenCat(null, kittens, false);
    }

    /// <summary>
    /// Unlike RandomRotate, this uses the integer Random.Range, so the raw angle is a whole number
    /// from -45 to 44 before clamping.
    /// </summary>
    private void RandomSingleCatRotation()
    {
        CurrentStrategy = "RandomSingleCatRotation";
        Kitten kitten;
        do
        {
            kitten = kittens[Random.Range(0, kittens.Length)];
        } while (!kitten.isActiveAndEnabled);
        gameManager.ShowTeamDisabledExceptGivenCat(kitten, kittens, true);
        float rotation = Mathf.Clamp(Random.Range(-45, 45), minRotAngle, maxRotAngle);
        kitten.transform.DORotate(new Vector3(0f, rotation, 0f), 1.5f).OnComplete(() => { gameManager.Voronoi.StopDrawingVoronoiRegion(); });
    }
}
