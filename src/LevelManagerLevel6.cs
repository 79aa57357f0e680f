/*
 * Runs a piano puzzle as a chain of timed stages driven by the pet on the chair. A pet reaching
 * layer 1 is seated and sucked in at frame 15 of the Sucker animation; StopSuck then drops the
 * note and shakes the piano, and StopShake starts spitting through the tube picked by
 * note.NoteIndex. Each spit returns the sucked pet and, below MAX_PET_COUNT, also a clone tuned to
 * that note. Pets arriving mid-cycle are queued in petOnChairList and taken in order by StopSpin
 * and StopSpit; isSucking, isSpinning and isSpiting keep cycles from overlapping. Directing music
 * makes the tuned idle pets sing right to left, and a sequence matching PASSWORD makes them vanish
 * and satisfies the cat statue.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelManagerLevel6 : LevelManager
{
    const int MAX_PET_COUNT = 8;

    public GameObject petObj;
    public BoxCollider2D chair;
    public NoteBehavior note;
    public Animator sucker;
    public Animator rotateHandle;
    public Animator pullHandle;
    public Animator pianoShaking;
    public ClickHandlerPianoHandle handle;
    public ClickHandlerCatStatue catClick;
    public GameObject catHandle;
    public GameObject handleHole;
    public Animator directMusic;
    public Animator wave;
    public ClickHandlerMusicSheetStand stand;
    public List<Animator> tubeList;
    public List<GameObject> holeList;
    public List<AudioClip> audioList;
    public List<GameObject> pianoParts;
    public List<GameObject> pianoCandles;
    public ObjectState catStatue;
    public Rigidbody2D chairRb;
    public Animator rightDoor;

    List<PetController> petList;
    List<PetController> singerList;
    /// <summary>
    /// Parallel to petList; holds the last layer seen for each pet so Update acts only on changes.
    /// </summary>
    List<int> petLayerList;
    /// <summary>
    /// Queue of petList indices waiting on the chair; the head is taken first.
    /// </summary>
    List<int> petOnChairList;

    /// <summary>
    /// Each entry minus 1 is compared with a singer's Note, which holds a 0-based note index.
    /// </summary>
    List<int> PASSWORD = new List<int>() { 1, 3, 5, 4, 3, 2, 3 };
    /// <summary>
    /// Maps a note index to its tube animation name, e.g. note 0 plays "Tube3" and note 6 plays
    /// "Tube4".
    /// </summary>
    List<int> TUBE_INDEX = new List<int>() { 3, 7, 2, 6, 1, 5, 4 };

    bool isSucking;
    bool isSpinning;
    bool isSpiting;
    bool isOriginalInTube;
    bool isPetSpat;
    int spitCount;
    int suckingIndex;
    bool isChairOccupied;
    bool isPasswordCorrect;
    int singerIndex;

    public override string GetNextLevel(out string loadingScene)
    {
        loadingScene = string.Empty;
        return "Level6";
    }

    public bool IsChairOccupied
    {
        // The chair also counts as occupied while pets are still queued.
        get { return isChairOccupied || petOnChairList.Count > 0; }
        set { isChairOccupied = value; }
    }

    public void StartSpin()
    {
        note.Spin();
        handle.Enabled = false;
        isSpinning = true;
    }

    public void StopSpin()
    {
        // When the spin ends, the first queued pet is sucked next; otherwise the handle is usable
        // again.
        if (petOnChairList.Count > 0)
        {
            StartSuck(petOnChairList[0]);
        }
        else
        {
            handle.Enabled = true;
        }
        isSpinning = false;
    }

    public void StopSuck()
    {
        note.Fall();

        Invoke("StartShake", 0.5f);
    }

    public void StopShake()
    {
        pianoShaking.gameObject.SetActive(false);
        for (int i = 0; i < pianoParts.Count; i++)
        {
            pianoParts[i].SetActive(true);
        }
        for (int i = 0; i < pianoCandles.Count; i++)
        {
            pianoCandles[i].SetActive(true);
        }

        StartSpit();
    }

    public void StopSpit()
    {
        // spitCount is the number of spits left, so another follows after 0.2 s; when none are
        // left, the next queued pet starts or the machine goes idle.
        if (spitCount > 0)
        {
            Invoke("Spit", 0.2f);
        }
        else
        {
            if (petOnChairList.Count > 0)
            {
                StartSuck(petOnChairList[0]);
            }
            else
            {
                isSpiting = false;
                // -1 marks that no pet is being processed.
                suckingIndex = -1;
                handle.Enabled = true;
            }
        }
    }

    public void StartRotateHandle()
    {
        rotateHandle.gameObject.SetActive(true);
        rotateHandle.SetTrigger("Trigger");

        player.gameObject.GetComponent<SpriteRenderer>().enabled = false;
        GameManager.instance.DisablePlayer();
        catHandle.SetActive(false);
    }

    public void StopRotateHandle()
    {
        player.SetPosition(9.66f);
        rotateHandle.gameObject.SetActive(false);

        player.gameObject.GetComponent<SpriteRenderer>().enabled = true;
        GameManager.instance.EnablePlayer();
        catHandle.SetActive(true);
        catClick.responseImmediately = true;
    }

    public void StartPullHandle()
    {
        pullHandle.gameObject.SetActive(true);
        pullHandle.SetTrigger("Trigger");

        player.GetComponent<SpriteRenderer>().enabled = false;
        GameManager.instance.DisablePlayer();
        handle.gameObject.SetActive(false);

        Invoke("StartSpin", 0.6f);
    }

    public void StopPullHandle()
    {
        // Leaves the player facing left at the fixed handle position.
        if (player.IsFacingRight()) player.Flip();
        player.SetPosition(1.73f);
        pullHandle.gameObject.SetActive(false);

        player.gameObject.GetComponent<SpriteRenderer>().enabled = true;
        GameManager.instance.EnablePlayer();
        handle.gameObject.SetActive(true);
        handle.responseImmediately = true;
    }

    public void StartDirectMusic()
    {
        directMusic.gameObject.SetActive(true);
        directMusic.SetTrigger("Trigger");

        player.gameObject.GetComponent<SpriteRenderer>().enabled = false;
        GameManager.instance.DisablePlayer();
        GameManager.instance.DisablePet();

        // Singers and password result are fixed before singing starts, so pets that change state
        // during the song are not counted.
        InitSinger();
        Invoke("StartSing", 0.5f);
    }

    public void StopDirectMusic()
    {
        player.SetPosition(4.16f);
        directMusic.gameObject.SetActive(false);

        player.gameObject.GetComponent<SpriteRenderer>().enabled = true;
        stand.responseImmediately = true;
    }

    public void StopWave()
    {
        wave.gameObject.SetActive(false);
        player.gameObject.GetComponent<SpriteRenderer>().enabled = true;
    }

    protected override void Start()
    {
        petList = new List<PetController>();
        singerList = new List<PetController>();
        petLayerList = new List<int>();
        petOnChairList = new List<int>();
        isSucking = false;
        isSpinning = false;
        spitCount = 0;
        suckingIndex = 0;

        // Entry 0 is the level's own pet, recorded on layer 0.
        petList.Add(petObj.GetComponent<PetController>());
        petLayerList.Add(0);

        GameManager.instance.EnablePet();
        player.EnterLevel(GameManager.instance.IsStartFromLeft());
        petList[0].EnterLevel(GameManager.instance.IsStartFromLeft());

        rightDoor.SetTrigger("Music");

        base.Start();
    }

    protected override void Update()
    {
        // The chair collider is only toggled when it disagrees with occupancy.
        if (IsChairOccupied && chair.enabled)
        {
            chair.enabled = false;
        }
        else if (!IsChairOccupied && !chair.enabled)
        {
            chair.enabled = true;
        }

        for (int i = 0; i < petList.Count; i++)
        {
            PetController pet = petList[i];
            int layer = petLayerList[i];

            if (layer != pet.charaLayer)
            {
                layer = pet.charaLayer;
                petLayerList[i] = layer;

                // Arriving on layer 1 presses the chair down, attaches the pet, locks its movement
                // and disables the handle.
                if (1 == layer)
                {
                    chairRb.AddForce(-Vector2.up * 20);
                    chairRb.GetComponent<ChairTopHandler>().SetPet(pet.transform);
                    pet.DisableMoving(true, true);
                    pet.DisableMoving(false, true);
                    pet.IsSelectable = false;
                    handle.Enabled = false;

                    // Starts at once only when no stage is running; otherwise the index waits in
                    // the queue.
                    if (!isSucking && !isSpinning && !isSpiting)
                    {
                        StartSuck(i);
                    }
                    else
                    {
                        petOnChairList.Add(i);
                    }
                }
            }
        }

        // At frame 15 of the 54-frame Sucker clip the pet is faced right, hidden, made weightless
        // and detached from the chair.
        if (isSucking && 15 == GetAnimFrame(sucker, "Sucker", 54))
        {
            PetController pet = petList[suckingIndex];
            if (!pet.IsFacingRight()) pet.FlipPet();
            pet.gameObject.SetActive(false);
            pet.GetComponent<Rigidbody2D>().gravityScale = 0;
            chairRb.GetComponent<ChairTopHandler>().RemovePet();
        }

        if (isSpiting)
        {
            int noteIndex = note.NoteIndex;
            string animName = "Tube" + TUBE_INDEX[noteIndex];

            // isPetSpat limits each Spit call to one release, at frame 5 of the tube's 8-frame
            // clip.
            if (!isPetSpat && 5 == GetAnimFrame(tubeList[noteIndex], animName, 8))
            {
                // Spit decrements first, so starting from 2 the first spit sees 1 and spawns a
                // clone left of the hole, and the second sees 0 and moves the original pet to the
                // right of it.
                bool spitOne = 1 == spitCount;
                float offset = Random.Range(0.1f, 0.5f);
                Vector3 noteDir = holeList[noteIndex].transform.position;
                Vector3 addedPos = new Vector3(noteDir.x + offset * (spitOne ? -1 : 1), noteDir.y, noteDir.z);
                PetController firstPet = petList[0];
                PetController suckedPet = petList[suckingIndex];
                GameObject pet = suckedPet.gameObject;
                float height = suckedPet.BaseHeight;

                if (spitOne)
                {
                    pet = Instantiate(pet, addedPos, Quaternion.identity) as GameObject;
                    suckedPet = pet.GetComponent<PetController>();

                    // A clone gets the next index, one more sorting order and 0.1 less height per
                    // existing pet; with 3 pets it is Index 3 at the first pet's height minus 0.3.
                    suckedPet.Index = petList.Count;
                    suckedPet.BaseSortingOrder = firstPet.BaseSortingOrder + petList.Count;
                    height = firstPet.BaseHeight - 0.1f * petList.Count;
                    petList.Add(suckedPet);
                    // Recorded as layer 1, so a clone reporting layer 1 is not taken for a new
                    // chair arrival.
                    petLayerList.Add(1);
                }
                else
                {
                    pet.transform.position = addedPos;
                }

                // Only pets with Index above 0 take the tube's sound and note; others keep theirs.
                if (suckedPet.Index > 0)
                {
                    pet.GetComponent<AudioSource>().clip = audioList[noteIndex];
                    suckedPet.Note = noteIndex;
                }

                pet.SetActive(true);
                pet.GetComponent<Rigidbody2D>().gravityScale = 3;
                suckedPet.BaseHeight = height;
                suckedPet.DisableMoving(true, false);
                suckedPet.DisableMoving(false, false);
                suckedPet.IsSelectable = true;
                suckedPet.StartSpitting();

                isPetSpat = true;
            }
        }

        base.Update();
    }

    void StartSuck(int index)
    {
        isSucking = true;
        suckingIndex = index;
        // When the queue drove this call, the index came from petOnChairList[0], so removing the
        // head dequeues it.
        isChairOccupied = false;

        note.Rise();

        Invoke("PlaySuckAnim", 0.5f);

        if (petOnChairList.Count > 0)
        {
            petOnChairList.RemoveAt(0);
        }
    }

    void PlaySuckAnim()
    {
        sucker.SetTrigger("Suck");
    }

    void StartShake()
    {
        pianoShaking.gameObject.SetActive(true);
        pianoShaking.SetTrigger("Trigger");

        for (int i = 0; i < pianoParts.Count; i++)
        {
            pianoParts[i].SetActive(false);
        }
        for (int i = 0; i < pianoCandles.Count; i++)
        {
            pianoCandles[i].SetActive(false);
        }
    }

    void StartSpit()
    {
        isSucking = false;
        isSpiting = true;
        // Two spits, original plus a clone, until petList reaches 8; from then on only the
        // original comes back.
        spitCount = petList.Count >= MAX_PET_COUNT ? 1 : 2;
        Spit();
    }

    void Spit()
    {
        Animator tube = tubeList[note.NoteIndex];
        tube.SetTrigger("Spit");
        isPetSpat = false;
        --spitCount;
    }

    void StartSing()
    {
        // After the last singer, a correct password sends the singers away and starts the wave 1 s
        // later; otherwise control returns.
        if (singerIndex >= singerList.Count)
        {
            if (isPasswordCorrect)
            {
                SingerFlyToTheHeaven();
                Invoke("StartWave", 1);
            }
            else
            {
                GameManager.instance.EnablePet();
                GameManager.instance.EnablePlayer();
            }

            return;
        }

        // Singers start 0.5 s apart, in sorted order.
        singerList[singerIndex++].StartSinging();
        Invoke("StartSing", 0.5f);
    }

    void StartWave()
    {
        wave.gameObject.SetActive(true);
        wave.SetTrigger("Trigger");

        player.gameObject.GetComponent<SpriteRenderer>().enabled = false;
    }

    void SingerFlyToTheHeaven()
    {
        // Removes one singer every 0.4 s; when the list is empty, the statue is satisfied and
        // control returns.
        if (singerList.Count <= 0)
        {
            catStatue.Satisfied = true;
            catHandle.SetActive(false);
            handleHole.SetActive(false);
            GameManager.instance.EnablePet();
            GameManager.instance.EnablePlayer();
            return;
        }

        singerList[0].StartDisappearing();
        singerList.RemoveAt(0);

        Invoke("SingerFlyToTheHeaven", 0.4f);
    }

    void InitSinger()
    {
        singerList.Clear();

        for (int i = 0; i < petList.Count; i++)
        {
            PetController pet = petList[i];

            // Only pets with Index above 0, on layer 0 and idle may sing.
            if (pet.Index <= 0 || pet.charaLayer != 0 || !pet.IsIdle()) continue;

            singerList.Add(pet);
            if (!pet.IsFacingRight()) pet.FlipPet();
        }

        // Sorted by descending x, so pets at x 5 and x 2 sing in that order.
        singerList.Sort(SortSinger);
        singerIndex = 0;
        
        ComparePassword();
    }

    void ComparePassword()
    {
        isPasswordCorrect = true;

        // The sequence must have exactly as many singers as PASSWORD has entries, seven, before
        // notes are compared.
        if (singerList.Count != PASSWORD.Count)
        {
            isPasswordCorrect = false;
            return;
        }

        for (int i = 0; i < singerList.Count; i++)
        {
            if (singerList[i].Note != PASSWORD[i] - 1)
            {
                isPasswordCorrect = false;
                break;
            }
        }
    }

    int SortSinger(PetController a, PetController b)
    {
        if (a.transform.position.x < b.transform.position.x)
        {
            return 1;
        }
        if (a.transform.position.x > b.transform.position.x)
        {
            return -1;
        }
        return 0;
    }

    int GetAnimFrame(Animator animator, string animName, int totalFrames)
    {
        // Returns the frame within the current loop of the named clip on layer 0, or 0 when
        // another clip plays: normalizedTime 2.3 over 54 frames keeps 0.3 and gives floor(16.2) =
        // 16.
        AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
        AnimatorClipInfo[] myAnimatorClip = animator.GetCurrentAnimatorClipInfo(0);
        float time = info.normalizedTime;
        string name = string.Empty;
        int result = 0;

        if (myAnimatorClip.Length > 0)
        {
            name = myAnimatorClip[0].clip.name;

            if (animName == name)
            {
                time = time - (int)time;
                result = (int)Mathf.Floor(totalFrames * time);
            }
        }

        return result;
    }
}
