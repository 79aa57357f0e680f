/*
 * Moves an orthographic camera along x only, keeping y and z. Each frame Update either steps
 * toward a target set by Move or eases after the player's smoothed position, offset and clamped to
 * the limits loaded by ResetLimitation. Update does nothing while isFixed or isShaking is set.
 * MoveTo and MoveToPlayer hand the motion to iTween, set isFixed so Update does not compete with
 * the tween, and return the tween's duration. StartShake and StopShake run an iTween loop that
 * bounces between a random nearby point and the stored pre-shake position.
 */
using UnityEngine;
using System.Collections;

public class CameraController : MonoBehaviour {

    /// <summary>
    /// Design-time view size in world units; Start uses only devWidth, as the minimum visible
    /// width.
    /// </summary>
    private const float devHeight = 9.6f;
    private const float devWidth  = 6.4f;
    private const float ACCELERATION = 5.0f;

    //--- カメラ制限 ---//
    private float    minPos;
    private float    maxPos;

    private float    maxMoveSpeed;
    private float    speedUp;

    private float    speedRatio = 1.0f;
    private float    offsetFromPlayer;

    private Vector3  basePosition;

    //--- カメラの移動 ---//
    private bool     isFixed;
    private float    moveSpeed = 3.075f;
    private float    targetPos;

    //--- 目標方向へ移動中 ---//
    private bool     moveToTargetPos;

    //---　シェイク処理時 ---//
    private bool     isShaking;
    private Vector3  originalPos;

    //----------- 公開メソッド -----------//

    public void ResetPosition() {
        transform.position = basePosition;
    }

    /// <summary>
    /// Until this runs, minPos and maxPos are both 0, so every clamp that reads them pins the
    /// camera to x = 0.
    /// </summary>
    public void ResetLimitation() {
        LevelManager level = GameManager.instance.levelManager;

        minPos = level.cameraMinPos;
        maxPos = level.cameraMaxPos;

        maxMoveSpeed = 1.075f;
        speedUp = level.cameraSpeedUp;
    }

    public void StartShake() {
        isShaking = true;
        // originalPos is captured before the first tween, so both StopShake and ReturnFromShake
        // come back to the pre-shake point.
        originalPos = transform.position;
        ShakeOnRandomPosition();
    }

    public void StopShake() {
        isShaking = false;
        transform.position = originalPos;
        // Stopping the tween keeps a pending oncomplete from restarting the shake loop after the
        // reset.
        iTween.Stop(gameObject);
    }

    public void FixCamera(bool value) {
        isFixed = value;
    }

    public void FollowPlayerImmediately() {
        PlayerController player = GameManager.instance.player;

        if (!player)
            return;

        float pos = player.charaPosition + offsetFromPlayer;
        pos = Mathf.Clamp(pos, minPos, maxPos);

        transform.position = new Vector3(pos, transform.position.y, transform.position.z);
    }

    /// <summary>
    /// Duration is distance divided by maxMoveSpeed * speedRatio, which is 1.075 * 2.5 = 2.6875
    /// units per second, so a 5.375-unit move takes 2 seconds. maxMoveSpeed is set by
    /// ResetLimitation. isFixed stays set after the tween ends, until FixCamera(false) clears it.
    /// </summary>
    public float MoveTo(float posx) {
        targetPos = posx;
        speedRatio = 2.5f;

        isFixed = true;

        float moveTime = Mathf.Abs(transform.position.x - posx) / (maxMoveSpeed * speedRatio);

        Hashtable args = new Hashtable();
        args.Add("time", moveTime);
        args.Add("x", targetPos);
        args.Add("easetype", "easeInOutQuad");

        iTween.MoveTo(gameObject, args);

        return moveTime;
    }

    public float MoveToPlayer() {
        LevelManager level = GameManager.instance.levelManager;
        PlayerController player = GameManager.instance.player;

        // Unlike MoveTo, this clamps against the level's limits read directly rather than the
        // cached minPos and maxPos.
        targetPos = player.charaSmoothPosition + offsetFromPlayer;
        targetPos = Mathf.Clamp(targetPos, level.cameraMinPos, level.cameraMaxPos);
        speedRatio = 2.5f;

        isFixed = true;

        float moveTime = Mathf.Abs(transform.position.x - targetPos) / (maxMoveSpeed * speedRatio);

        Hashtable args = new Hashtable();
        args.Add("time", moveTime);
        args.Add("x", targetPos);
        args.Add("easetype", "easeInOutQuad");

        iTween.MoveTo(gameObject, args);

        return moveTime;
    }

    /// <summary>
    /// This only records the target. Update performs the motion, and only while isFixed and
    /// isShaking are both false.
    /// </summary>
    public void Move(float pos) {
        targetPos = pos + offsetFromPlayer;
        moveToTargetPos = true;
    }

    public void SetPosition(float pos) {
        transform.position = new Vector3(pos, transform.position.y, transform.position.z);
    }

    void Awake() {
        basePosition = transform.position;
    }

    /// <summary>
    /// Visible width is 2 * orthographicSize * aspect. For example, size 4.8 on a 9:16 screen
    /// (aspect 0.5625) gives 5.4 units, which is below 6.4, so the size becomes 6.4 / 1.125 ≈ 5.69
    /// and the width is restored to 6.4. Screens that are already wide enough keep their size.
    /// </summary>
    void Start() {
        float screenHeight = Screen.height;

        Debug.Log("screenHeight = " + screenHeight);

        float orthographicSize = GetComponent<Camera>().orthographicSize;
        float aspect = Screen.width * 1.0f / Screen.height;
        float width = orthographicSize * 2.0f * aspect;

        Debug.Log("cameraWidth = " + width);

        if (width < CameraController.devWidth) {
            orthographicSize = CameraController.devWidth / (2.0f * aspect);
            Debug.Log("new orthographicSize = " + orthographicSize);

            GetComponent<Camera>().orthographicSize = orthographicSize;
        }
    }

    void Update() {
        if (isFixed || isShaking)
            return;

        speedUp = 0.1f;
        if (moveToTargetPos) {
            MoveToTargetPosition();
        } else {
            FollowPlayerPosition_BackUp();
        }
    }

    //————«» 目標位置に移動　«»————//
    private void MoveToTargetPosition() {
        //通常
        transform.position = Vector3.MoveTowards(transform.position, new Vector3(targetPos, transform.position.y, transform.position.z), moveSpeed * Time.deltaTime);

        // MoveTowards never overshoots, so this check ends the move on arrival. Setting isFixed
        // then holds the camera still until FixCamera(false) is called.
        if (Mathf.Abs(transform.position.x - targetPos) <= 0.05f) {
            speedRatio = 1.0f;
            moveToTargetPos = false;

            isFixed = true;
        }
    }

    //————«» プレイヤーを追いかける　«»————//
    private void FollowPlayerPosition() {
        PlayerController player = GameManager.instance.player;

        if (!player)
            return;

        targetPos = player.charaSmoothPosition + offsetFromPlayer;
        targetPos = Mathf.Clamp(targetPos, minPos, maxPos);
        
        transform.position = new Vector3(targetPos, transform.position.y, transform.position.z);
    }

    //————«» プレイヤーを追いかける　«»————//
    private void FollowPlayerPosition_BackUp() {
        PlayerController player = GameManager.instance.player;
        if (!player)
            return;

        targetPos = player.charaSmoothPosition + offsetFromPlayer;
        if (player.IsMoving()) {
            // While the player moves, the target leads by one unit in the facing direction.
            targetPos += ((player.IsFacingRight()) ? 1 : (-1) ) * 1.0f;
        }
        targetPos = Mathf.Clamp(targetPos, minPos, maxPos);

        //스무스 이동
        moveSpeed = 3.0f;
        // A Lerp factor of 3 * deltaTime closes about 5% of the remaining gap per frame at 60 fps
        // (3 / 60 = 0.05), an exponential approach that slows as it nears the target.
        transform.position = Vector3.Lerp(transform.position, new Vector3(targetPos, transform.position.y, transform.position.z), moveSpeed * Time.deltaTime);
        if (transform.position.x == targetPos) {
            // 카메라 속도 초기화 혹은 리턴
            moveSpeed = 0f;
        }
    }

    //————«» 目標位置を計算する（限界値を考慮）　«»————//
    private void UpdateTargetPosition() {
        PlayerController player = GameManager.instance.player;

        targetPos = player.charaSmoothPosition + offsetFromPlayer;
        if (player.IsMoving()) {
        }
        targetPos = Mathf.Clamp(targetPos, minPos, maxPos);
    }

    //————«» 位置情報を更新　«»————//
    private void UpdateMoveSpeed() {
        float toward = targetPos - transform.position.x;
        float speed = maxMoveSpeed;
        // needLength is the braking distance v² / (2a). At moveSpeed 5 it is 0.5 * 25 / 5 = 2.5
        // units; inside that distance the speed is reduced, outside it the speed is increased.
        float needLength = (0.5f * moveSpeed * moveSpeed) / CameraController.ACCELERATION;
        float addition = 0.0f;

        if (toward == 0.0f) {
            moveSpeed = 0.0f;
            return;
        }

        //移動量に応じて加速度を付加・削除する
        addition = CameraController.ACCELERATION * Time.deltaTime * ((toward < 0.0f) ? (-1) : (1));
        if (Mathf.Abs(toward) <= needLength) {
            //停止のための減速処理
            moveSpeed -= addition;
            Debug.Log(moveSpeed);

        } else {
            //最高速度に合わせて逆方向に移動する場合は速度の符号を変更する
            if (toward < 0.0f)
                speed *= -1.0f;

            moveSpeed += addition;
        }
    }

    //————«» 位置情報を更新（反復移動で調整する方法）　«»————//
    private void UpdatePosition() {
        float cameraPos = transform.position.x + moveSpeed * Time.deltaTime;

        //最終位置の補正
        cameraPos = Mathf.Clamp(cameraPos, minPos, maxPos);
        
        //限界値に達したときは移動を止める
        if (Mathf.Abs(cameraPos - targetPos) <= 0.1f) {
            cameraPos = targetPos;
        }

        //スマートな位置変更
        transform.position = Vector3.MoveTowards(transform.position, new Vector3(targetPos, transform.position.y, transform.position.z), moveSpeed * Time.deltaTime);
    }

    //————«» シェイク　«»————//
    private void ShakeOnRandomPosition() {
        // randomX in [0, 0.12] and randomY = sqrt(r² − x²) place the offset on the upper-right
        // quarter of a circle of radius 0.12. For example, x = 0.072 gives y = 0.096.
        var radius = 0.12f;
        var randomX = Random.Range(0, radius);
        var randomY = Mathf.Sqrt(radius * radius - randomX * randomX);
        var randomV3 = transform.position;

        Hashtable hash = new Hashtable();
        hash.Add("time", 0.05f);
        hash.Add("position", randomV3 + new Vector3(randomX, randomY, 0));
        hash.Add("easetype", "linear");
        // Each 0.05-second leg names the other as its oncomplete, so the camera alternates out and
        // back until StopShake halts the loop.
        hash.Add("oncomplete", "ReturnFromShake");
        iTween.MoveTo(gameObject, hash);
    }

    private void ReturnFromShake() {
        Hashtable hash = new Hashtable();
        hash.Add("time", 0.05f);
        hash.Add("position", originalPos);
        hash.Add("easetype", "linear");
        hash.Add("oncomplete", "ShakeOnRandomPosition");
        iTween.MoveTo(gameObject, hash);
    }
}
