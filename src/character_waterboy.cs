/*
 * A character add-on that plays a water particle effect and sets the magnet's default step to 1
 * while the character touches any water layer, and to 0 elsewhere. It also halves the candy drain
 * in water, with no drain during fever.
 */
using UnityEngine;

public class character_waterboy : CharacterImm
{
    private ParticleSystem mWaterFX;

    public override void Awake()
    {
        base.Awake();

        // The effect is created once, parented to the character and kept stopped until water is
        // touched.
        mWaterFX = ((GameObject)Instantiate(Resources.Load("FXs/FX_Simon_Willy"))).GetComponent<ParticleSystem>();
        mWaterFX.transform.parent = mCharacter.Transform;
        mWaterFX.transform.localScale = Vector3.one;
        mWaterFX.transform.localPosition = new Vector3(0f, 0f, -1f);
        mWaterFX.Stop(true);
    }

    public override void Update()
    {
        base.Update();

        if ((Character.Self.HitLayer == Character.Self.InWaterInLayer) ||
            (Character.Self.HitLayer == Character.Self.InWaterLayer) ||
            (Character.Self.HitLayer == Character.Self.InWaterOutLayer) ||
            (Character.Self.HitLayer == Character.Self.WaterLayer))
        {
            if (!mWaterFX.IsAlive())
            {
                mWaterFX.Play();
            }
            mCharacter.mMagnetControler.SetDefaultStep(1);
        }
        else
        {
            if (mWaterFX.IsAlive())
            {
                mWaterFX.Stop(true);
            }
            mCharacter.mMagnetControler.SetDefaultStep(0);
        }
    }

    public override void DecreaseCandyTime()
    {
        if (mCharacter.mFeverControler.IsIng)
        {
            return;
        }

        float decrease = mCharacter.PerDecreaseCandyTime;

        if ((Character.Self.HitLayer == Character.Self.InWaterInLayer) ||
            (Character.Self.HitLayer == Character.Self.InWaterLayer) ||
            (Character.Self.HitLayer == Character.Self.InWaterOutLayer) ||
            (Character.Self.HitLayer == Character.Self.WaterLayer))
        {
            // A per-call drain of 0.2 becomes 0.1 in water.
            decrease *= 0.5f;
        }

        // While boost candy time is positive the whole drain comes from it, leaving candy time
        // untouched.
        if (mCharacter.Status.BoostCandyTime > 0.0f)
        {
            mCharacter.Status.BoostCandyTime -= decrease;
        }
        else
        {
            mCharacter.Status.CandyTime -= decrease;
        }
    }

    public override void BeginDead()
    {
        base.BeginDead();

        // The effect is stopped at both the start and the end of death.
        mWaterFX.Stop(true);
    }

    public override void EndDead()
    {
        base.EndDead();

        mWaterFX.Stop(true);
    }
}
