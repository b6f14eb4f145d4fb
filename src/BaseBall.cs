/*
 * Simulates a ball on a Unity rigidbody. Shot turns a speed, an elevation angle in degrees and a
 * ground target into a launch velocity, and CalcFallParams predicts the landing point and peak
 * height into the shared BallShotInfo; collisions rerun that prediction. Each frame, Update stops
 * a slow ball on the ground, returns the ball to physics when it leaves its owner's reach, spins
 * the model, drives the glow effect and places the shadow. On a multiplayer client Update returns
 * at once, and NetworkUpdate instead applies the packets that GetNetworkData builds. A
 * TransformRecorder, wired up in Awake, records key frames from OnCreateKey and plays them back
 * through OnPlayKey, while OnStartReplay and OnStopReplay save and restore the physics state
 * around playback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShotInfo
{
    public float angle;
    public float speed;
}

/// <summary>
/// Shot state shared by Shot, CalcFallParams, OnCollisionEnter and outside code through shotInf;
/// the fall point it holds stores world z in its y component.
/// </summary>
public class BallShotInfo
{
    public bool longShot;
    public float shotSpeed;
    /// <summary>
    /// Elevation in degrees; Shot and CalcFallParams convert it to radians.
    /// </summary>
    public float shotAngle;
    public float shotDistance;
    /// <summary>
    /// Predicted peak height of the current flight; OnCollisionEnter uses it to choose how strongly
    /// a ground contact rescales the velocity.
    /// </summary>
    public float maxHeight;
    /// <summary>
    /// Time.time at launch; ground contacts within 0.1 seconds after it get no snow mark and no
    /// velocity rescaling.
    /// </summary>
    public float shotTime;
    public ShotType shotType;
    public ShotType lastShotType;
    public BasePlayer shotOwner;
    public BasePlayer passOwner;
    public BasePlayer targetPlayer;
    public BasePlayer lastTouch;
    public Vector2 shotDirection;
    public Vector2 shotStart;
    public Vector2 shotTarget;
    public Vector2 fallPoint;
    public Vector2 holdPoint;
}

public class BaseBall : BaseObject
{
    /// <summary>
    /// Shot sets this to moving and Stop sets it to stop; Update calls Stop only while it is not
    /// already stop.
    /// </summary>
    MoveState _moveState;
    /// <summary>
    /// Assigned only through SetOwner; isDribbling, isHandHold and isUnowned read through it, so it
    /// must be set before Update runs.
    /// </summary>
    BasePlayer _owner;
    BallShotInfo _shotInf;
    TransformRecorder _rec;

    public AudioClip[] shots;
    public AudioClip pole;
    public AudioClip panel;
    public Transform skin;
    public Transform shadow;
    public Rigidbody mRigidbody;
    public SphereCollider mCollider;
    public SphereCollider mCollider2;
    public ParticleSystem glowObj;

    /// <summary>
    /// Ground spot (world x, z) of the last snow mark; a new mark needs the ball to be more than 1
    /// unit from it.
    /// </summary>
    Vector2 _lastShadowPosition;

    /// <summary>
    /// Last speed received in NetworkUpdate.
    /// </summary>
    public float speedNetwork;
    /// <summary>
    /// Gravity used only by the flight prediction in CalcFallParams, not by the physics engine.
    /// </summary>
    public float hFactor = 9.8f;
    /// <summary>
    /// Resting height: a slow ball below it is stopped, Shot lifts the ball up to it, and a
    /// kinematic loose ball above it gets physics back.
    /// </summary>
    public float minHeight = 0.22f;
    public float colliderRadius = 0.2f;

    public BasePlayer owner
    {
        get { return _owner; }
    }

    public MoveState moveState
    {
        get { return _moveState; }
    }

    public BallShotInfo shotInf
    {
        get { return _shotInf; }
    }

    public TransformRecorder rec
    {
        get { return _rec; }
    }

    /// <summary>
    /// Creates the shot record and the recorder and hooks the four recorder callbacks. The shadow
    /// and glow are unparented so the ball's spin in Rotate does not turn or carry them, which is
    /// why MoveShadow, Update and OnPlayKey place them by hand.
    /// </summary>
    private void Awake()
    {
        _shotInf = new BallShotInfo();
        _rec = new TransformRecorder();
        _rec.OnPlayKey = new PlayKeyEvent(OnPlayKey);
        _rec.OnCreateKey = new CreateKeyEvent(OnCreateKey);
        _rec.OnStartReplay = new RecorderEvent(OnStartReplay);
        _rec.OnStopReplay = new RecorderEvent(OnStopReplay);
        shadow.parent = null;
        glowObj.transform.parent = null;
        glowObj.Stop();
    }

    private void Start()
    {
        // In client mode the ball is moved only by NetworkUpdate, so physics is switched off and
        // the main collider is disabled.
        if (Game.IsClientMode())
        {
            mRigidbody.isKinematic = true;
            mCollider.enabled = false;
        }
    }

    /// <summary>
    /// Saves the transform and physics state before playback, then freezes the body so the recorded
    /// key frames can set the transform without physics moving it.
    /// </summary>
    public void OnStartReplay()
    {
        _rec.oldPosition = transform.position;
        _rec.oldRotation = transform.eulerAngles;
        _rec.oldKinematic = mRigidbody.isKinematic;
        _rec.oldVelocity = mRigidbody.velocity;
        mRigidbody.isKinematic = true;
        glowObj.startColor = Color.white;
    }

    /// <summary>
    /// Restores the state saved by OnStartReplay; the velocity is written back only when the body
    /// is again non-kinematic.
    /// </summary>
    public void OnStopReplay()
    {
        glowObj.Stop();
        this.transform.position = _rec.oldPosition;
        this.transform.eulerAngles = _rec.oldRotation;
        mRigidbody.isKinematic = _rec.oldKinematic;
        if (!mRigidbody.isKinematic)
        {
            mRigidbody.velocity = _rec.oldVelocity;
        }
    }

    /// <summary>
    /// Each recorded key holds the ball's position and rotation, the glow's rotation and whether
    /// the glow was playing.
    /// </summary>
    private TransformKeyFrame OnCreateKey()
    {
        return new TransformKeyFrame(this.transform.position, this.transform.eulerAngles, glowObj.transform.eulerAngles, glowObj.isPlaying);
    }

    private void OnPlayKey(TransformKeyFrame key)
    {
        transform.position = key.position;
        transform.eulerAngles = key.rotation;
        // The glow is started or stopped only when its state differs from the key, so an effect
        // that is already running is not restarted on every key.
        if (key.showEffect && !glowObj.isPlaying)
        {
            glowObj.Play();
        }
        else if (!key.showEffect && glowObj.isPlaying)
        {
            glowObj.Stop();
        }
        if (key.showEffect)
        {
            // The glow is unparented, so it is moved to the ball's position by hand.
            glowObj.transform.position = position;
            glowObj.transform.eulerAngles = key.rotation2;
        }
    }

    /// <summary>
    /// Speed sent to clients: a fixed 10 during replay, the owner's speed while dribbling, and
    /// otherwise the rigidbody's speed. The replay value of 10 fails NetworkUpdate's
    /// greater-than-10 test, so clients stop the glow while a replay plays.
    /// </summary>
    public BallPackage GetNetworkData()
    {
        BallPackage pack = new BallPackage();
        if (_rec.isReplay)
        {
            pack.speed = 10;
        }
        else
        {
            if (isDribbling)
            {
                pack.speed = _owner.speed;
            }
            else
            {
                pack.speed = speed;
            }
        }
        pack.position = position;
        pack.glowEffect = glowObj.isPlaying;
        return pack;
    }

    public void NetworkUpdate(BallPackage package)
    {
        Vector3 target = package.position;
        // The direction comes from the step between the current and the received position; when
        // the position has not changed the vector is zero, and the stored direction and the glow
        // orientation are left as they were.
        Vector3 targetDir = (package.position - position).normalized;
        if (targetDir != Vector3.zero)
        {
            shotInf.shotDirection = Geom.V3ToV2(targetDir);
        }
        // The glow needs both the sender's glow flag and a speed above 10. For example, speed 12
        // with the flag on keeps it playing and turns it to face opposite the travel direction.
        if (package.glowEffect && package.speed > 10.0f)
        {
            if (!glowObj.isPlaying)
            {
                glowObj.Play();
            }
            glowObj.transform.position = target;
            if (targetDir != Vector3.zero)
            {
                glowObj.transform.forward = -targetDir;
            }
        }
        else
        {
            glowObj.Stop();
        }
        // Kept kinematic so local physics does not move the ball between packets.
        mRigidbody.isKinematic = true;
        speedNetwork = package.speed;
        position = target;
        if (package.speed > 0.1f)
        {
            Rotate(package.speed);
        }
        MoveShadow();
        // The second collider is enabled only in the Goal state, by the same rule as in Update.
        mCollider2.enabled = Game.system.state == GameState.Goal;
    }

    void Update()
    {
        // On a multiplayer client the ball is driven by NetworkUpdate, so local simulation, spin
        // and shadow placement are all skipped here.
        if (Game.mode == GameMode.multiPlayer && Game.network == NetworkMode.client)
        {
            return;
        }
        float speed = this.speed;
        Vector3 pos = position;
        float height = pos.y;
        if (!_rec.isReplay && !Game.isPause)
        {
            // Settles a rolling ball. For example, speed 0.4 at height 0.1 with physics on ends in
            // Stop, while a fast or airborne ball keeps moving.
            if (_moveState != MoveState.stop
                && !mRigidbody.isKinematic
                && height < minHeight
                && speed < 0.5f)
            {
                Stop();
            }
            this.UpdateDribbleState();
        }

        // Outside replay the glow fades with speed as alpha = speed / 20, so speed 15 gives 0.75.
        // It stops below speed 10 or as soon as a player dribbles or holds the ball.
        if (!_rec.isReplay && glowObj.isPlaying)
        {
            if (speed < 10.0f
                || !this.isUnowned)
            {
                glowObj.Stop();
            }
            else
            {
                var c = Color.white;
                c.a = speed / 20.0f;
                glowObj.startColor = c;
                glowObj.transform.position = pos;
                glowObj.transform.forward = -direction;
            }
        }
        // Spin follows the owner's speed while dribbling and the ball's own speed when loose;
        // Rotate raises either value to at least 10.
        if (isDribbling && owner.speed > 2.0f)
        {
            Rotate(owner.speed);
        }
        else if (this.isUnowned && speed > 2)
        {
            Rotate(speed);
        }
        MoveShadow();
        mCollider2.enabled = Game.system.state == GameState.Goal;
    }

    /// <summary>
    /// Spins about the local X axis at vel × 180 degrees per second. Because vel is raised to at
    /// least 10, the slowest spin is 1800 degrees per second.
    /// </summary>
    private void Rotate(float vel)
    {
        if (vel < 10)
        {
            vel = 10;
        }
        transform.Rotate(Vector3.right, Time.deltaTime * vel * 180.0f);
    }

    private void MoveShadow()
    {
        // In 3D the shadow sits straight under the ball, just above the ground. In 2D it moves
        // back along -Z by height / 1.5 and the skin grows with height: height 3 gives a shift of
        // 2 and a scale of 1.4 + 3 × 0.6 / 7.5 = 1.64, and the scale stops at 2.4 from height
        // 12.5.
        Vector3 position = this.position;
        float height = position.y;
        if (Game.is3D)
        {
            Vector3 newpos = position;
            newpos.y = 0.01f;
            shadow.position = newpos;
        }
        else if (Game.is2D)
        {
            Vector3 newpos = position;
            newpos -= Vector3.forward * (height / 1.5f);
            newpos.y = 0.01f;
            shadow.position = newpos;
            float scale = 1.4f + (height * 0.6f / 7.5f);
            if (scale > 2.4f)
            {
                scale = 2.4f;
            }
            skin.localScale = new Vector3(scale, scale, scale);
        }
    }

    /// <summary>
    /// Returns the ball to physics in two cases: a kinematic, loose ball above resting height, or
    /// play in the Continue state with the owner's dribble flag set while the ball is out of reach,
    /// which also clears that flag.
    /// </summary>
    void UpdateDribbleState()
    {
        if (mRigidbody.isKinematic && height > minHeight && this.isUnowned)
        {
            mRigidbody.isKinematic = false;
        }
        else if (Game.system.state == GameState.Continue
            && _owner.ballControl.isDribbling
            && !InDribbleRegion(_owner))
        {
            mRigidbody.isKinematic = false;
            _owner.ballControl.isDribbling = false;
        }
    }

    public bool InDribbleRegion(BasePlayer player)
    {
        // In reach means lower than 2.8 and closer than 1.6 to the player's ground position.
        return height < 2.8f
            && Distance(player.position2d) < 1.6f;
    }

    /// <summary>
    /// Every contact reruns the fall prediction. Contact with anything not named Terrain stops the
    /// glow and predicts along the velocity after the hit, with speed scaled by 1.4 for that
    /// prediction only; speed is read before any velocity change below.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        string hitName = collision.gameObject.name;

        Vector2 direction = _shotInf.shotDirection;
        float speed = this.speed;

        if (hitName != "Terrain")
        {
            glowObj.Stop();
            direction = direction2d;
            speed *= 1.4f;
            // Contact with the objects named d 1, d 2 or d 3 plays the pole sound and credits a
            // goal shot to its shooter's stats. The shot then becomes randomShot, so later
            // contacts in the same flight credit nothing more.
            if (hitName == "d 1" || hitName == "d 2" || hitName == "d 3")
            {
                if (shotInf.shotType == ShotType.goalShot)
                {
                    shotInf.shotOwner.team.stats.AddSuccessfulShot(shotInf.shotOwner);
                }
                shotInf.shotType = ShotType.randomShot;
                GetComponent<AudioSource>().clip = pole;
                GetComponent<AudioSource>().Play();
            }
            else if (hitName == "advPanel")
            {
                GetComponent<AudioSource>().clip = panel;
                GetComponent<AudioSource>().Play();
            }
        }
        else if (_shotInf.shotTime + 0.1f < Time.time)
        {
            // Ground contacts count only after the first 0.1 seconds of a shot. In snow they leave
            // a mark when the ball is more than 1 unit from the last one.
            if (Game.havaDurum == Weather.snow && Distance(_lastShadowPosition) > 1.0f)
            {
                Vector3 position = this.position;
                Game.CreateSnowShadow(position);
                _lastShadowPosition.x = position.x;
                _lastShadowPosition.y = position.z;
            }
            // Rescales the velocity by the flight's predicted peak: below 2 the vertical part is
            // scaled by 2.2 and the horizontal parts by 0.9, below 5 by 1.5 and 0.8, and otherwise
            // by 1.4 and 0.5. For example, peak 4 with velocity (10, -3, 0) gives (8, -4.5, 0).
            if (_shotInf.maxHeight > 0.1f && this.speed > 2.0f)
            {
                Vector3 velocity = mRigidbody.velocity;
                if (_shotInf.maxHeight < 2.0f)
                {
                    velocity.y *= 2.2f;
                    velocity.x *= 0.9f;
                    velocity.z *= 0.9f;
                }
                else if (_shotInf.maxHeight < 5.0f)
                {
                    velocity.y *= 1.5f;
                    velocity.x *= 0.8f;
                    velocity.z *= 0.8f;
                }
                else
                {
                    velocity.y *= 1.4f;
                    velocity.x *= 0.5f;
                    velocity.z *= 0.5f;
                }
                mRigidbody.velocity = velocity;
            }
        }
        // Terrain contacts predict along the stored shot direction at the current speed; both
        // cases reuse the stored launch angle.
        CalcFallParams(speed, _shotInf.shotAngle, direction);
    }

    /// <summary>
    /// Removes the ball along with the shadow and glow, which Awake unparented and which would
    /// otherwise remain in the scene; any exception is caught and ignored.
    /// </summary>
    public void Destroy()
    {
        try
        {
            Destroy(shadow.gameObject);
            Destroy(glowObj.gameObject);
            Destroy(skin.gameObject);
            Destroy(this.gameObject);
        }
        catch
        {
        }
    }

    public Texture skinTexture
    {
        get { return skin.GetComponent<Renderer>().material.mainTexture; }
        set { skin.GetComponent<Renderer>().material.mainTexture = value; }
    }

    public bool isDribbling
    {
        get { return _owner.isBallDribbling; }
    }

    public bool isHandHold
    {
        get { return _owner.isBallHandHold; }
    }

    /// <summary>
    /// Loose means neither dribbled nor held; like both of those properties, it reads through
    /// _owner.
    /// </summary>
    public bool isUnowned
    {
        get { return !isDribbling && !isHandHold; }
    }

    /// <summary>
    /// The five pass types; isLastShotPass checks the same set against lastShotType.
    /// </summary>
    public bool isPassShot
    {
        get
        {
            return _shotInf.shotType == ShotType.normalPass
                || _shotInf.shotType == ShotType.throughPass
                || _shotInf.shotType == ShotType.wallPass
                || _shotInf.shotType == ShotType.targetPass
                || _shotInf.shotType == ShotType.shotPass;
        }
    }

    /// <summary>
    /// randomShot, goalShot and sprintShot form this group; isLastShotRandom checks the same set
    /// against lastShotType.
    /// </summary>
    public bool isRandomShot
    {
        get
        {
            return _shotInf.shotType == ShotType.randomShot
                || _shotInf.shotType == ShotType.goalShot
                || _shotInf.shotType == ShotType.sprintShot;
        }
    }

    public bool isLastShotPass
    {
        get
        {
            return _shotInf.lastShotType == ShotType.normalPass
                || _shotInf.lastShotType == ShotType.throughPass
                || _shotInf.lastShotType == ShotType.wallPass
                || _shotInf.lastShotType == ShotType.targetPass
                || _shotInf.lastShotType == ShotType.shotPass;
        }
    }

    public bool isLastShotRandom
    {
        get
        {
            return _shotInf.lastShotType == ShotType.randomShot
                || _shotInf.lastShotType == ShotType.goalShot
                || _shotInf.lastShotType == ShotType.sprintShot;
        }
    }

    public void ResetHeight()
    {
        height = minHeight;
    }

    /// <summary>
    /// Read from the rigidbody velocity, so it is zero after Stop has run on a physics-driven ball.
    /// </summary>
    public float speed
    {
        get
        {
            return Geom.VectorLength(mRigidbody.velocity);
        }
    }

    public Vector3 direction
    {
        get { return mRigidbody.velocity.normalized; }
    }

    /// <summary>
    /// Ground projection of the normalized 3D velocity, not normalized again, so a steep flight
    /// gives a short vector: velocity (3, 4, 0) yields (0.6, 0).
    /// </summary>
    public Vector2 direction2d
    {
        get
        {
            Vector3 dir = mRigidbody.velocity.normalized;
            return new Vector2(dir.x, dir.z);
        }
    }

    /// <summary>
    /// Casts from the ball along its velocity direction onto the ground plane y = 0. When the call
    /// reports no intersection, it returns the fall point stored by the last prediction.
    /// </summary>
    public Vector2 GetFallPoint()
    {
        Vector3 fallPoint;
        if (Geom.RayCastPlaneIntersect(position, direction, Vector3.zero, Vector3.up, out fallPoint))
        {
            return new Vector2(fallPoint.x, fallPoint.z);
        }
        else
        {
            return _shotInf.fallPoint;
        }
    }

    /// <summary>
    /// Predicts a drag-free flight with gravity hFactor: air time is 2·vy / g, the landing point
    /// lies vx·time along the direction, and the peak is the current height plus vy² / (2g). For
    /// example, speed 20 at 30 degrees gives vx ≈ 17.32, vy = 10, time ≈ 2.04, range ≈ 35.3 and a
    /// peak gain ≈ 5.1, so longShot is set. The landing is computed as if the flight ends at launch
    /// height and is then clamped to the game area.
    /// </summary>
    private void CalcFallParams(float shotSpeed, float shotAngle, Vector2 shotDirection)
    {
        float cosine = Mathf.Cos(Mathf.PI * shotAngle / 180);
        float sine = Mathf.Sin(Mathf.PI * shotAngle / 180);
        float velocity_x = shotSpeed * cosine;
        float velocity_y = shotSpeed * sine;
        float airTime = velocity_y * 2 / hFactor;
        _shotInf.shotDirection = shotDirection;
        _shotInf.fallPoint = position2d + shotDirection * velocity_x * airTime;
        _shotInf.maxHeight = height + velocity_y * velocity_y / (2 * hFactor);
        _shotInf.longShot = _shotInf.maxHeight > 3.0f;
        _shotInf.fallPoint = GetNormalizeShotTarget(position2d, _shotInf.fallPoint);
    }

    /// <summary>
    /// Targets inside the game area are returned unchanged. Otherwise the start-to-target segment
    /// is tested against the four edges built from Points[0..3] in order, and the first edge the
    /// closest-point test reports supplies the returned point; if none does, the target is returned
    /// unchanged. Points must hold at least four entries.
    /// </summary>
    private Vector2 GetNormalizeShotTarget(Vector2 shotStart, Vector2 shotTarget)
    {
        if (!Game.system.gameArea.InArea(shotTarget))
        {
            Vector2 collide;
            var fields = new List<Segment>();
            var targetRay = new Segment(shotStart, shotTarget);
            var fieldPoints = Game.system.gameArea.Points;
            fields.Add(new Segment(fieldPoints[0], fieldPoints[1]));
            fields.Add(new Segment(fieldPoints[1], fieldPoints[2]));
            fields.Add(new Segment(fieldPoints[2], fieldPoints[3]));
            fields.Add(new Segment(fieldPoints[3], fieldPoints[0]));
            foreach (var field in fields)
            {
                if (Geom.SegmentSegmentClosest(targetRay, field, false, out collide))
                {
                    return collide;
                }
            }
        }
        return shotTarget;
    }

    public void Shot(float speed, float angle, Vector2 target, bool playSound = true)
    {
        float cosine = Mathf.Cos(Mathf.PI * angle / 180);
        float sine = Mathf.Sin(Mathf.PI * angle / 180);
        float velocity_x = speed * cosine;
        float velocity_y = speed * sine;

        _shotInf.shotSpeed = speed;
        _shotInf.shotAngle = angle;

        _shotInf.shotStart = position2d;
        _shotInf.shotTarget = target;
        _shotInf.shotTime = Time.time;
        // The distance is measured to the target as given, before it is clamped to the area on the
        // next line.
        _shotInf.shotDistance = Vector2.Distance(_shotInf.shotStart, _shotInf.shotTarget);
        _shotInf.shotTarget = GetNormalizeShotTarget(position2d, _shotInf.shotTarget);
        // CalcFallParams stores shotDirection, which the velocity below reads, so it must run
        // first; that direction points toward the unclamped target.
        CalcFallParams(speed, angle, Geom.Normalize(target - position2d));

        Vector2 forward = _shotInf.shotDirection * velocity_x;
        Vector3 velocity = Vector3.up * velocity_y;
        velocity.x = forward.x;
        velocity.z = forward.y;

        // Detaching from any parent and turning physics on lets the rigidbody move the ball in
        // world space.
        transform.parent = null;
        mRigidbody.isKinematic = false;
        mRigidbody.angularVelocity = Vector3.zero;
        mRigidbody.velocity = velocity;
        _moveState = MoveState.moving;
        // A ball below resting height is lifted to it before the flight starts.
        if (height < minHeight)
        {
            height = minHeight;
        }

        // Only shots faster than 14 play a sound, chosen at random from shots[0..2], since the
        // integer Range excludes its upper bound.
        if (playSound && speed > 14.0f)
        {
            int selection = UnityEngine.Random.Range(0, 3);
            transform.GetComponent<AudioSource>().clip = shots[selection];
            transform.GetComponent<AudioSource>().Play();
        }
        // The glow starts only for goal shots faster than 18, so shotType must already be set when
        // Shot is called.
        if (speed > 18.0f && shotInf.shotType == ShotType.goalShot)
        {
            glowObj.Play();
        }
    }

    public void Stop()
    {
        // Only a physics-driven ball is stopped; a kinematic ball keeps its move state.
        if (!mRigidbody.isKinematic)
        {
            _moveState = MoveState.stop;
            mRigidbody.velocity = Vector3.zero;
            mRigidbody.angularVelocity = Vector3.zero;
        }
    }

    public void SetOwner(BasePlayer Owner)
    {
        _owner = Owner;
    }

}
