/*
 * Maps an effect type to how its bullet moves and where the effect attaches, and returns a small
 * Effect record. GetBulletInfo then turns that record into a BulletInfo tagged with the Effect
 * prefab type.
 */
using UnityEngine;

public class Effect
{
    public eEffectType effectType;
    public eBulletType bulletType;
    public eEffectContainerType containerType;
  
    /// <summary>
    /// Builds a new BulletInfo on each call, copying the three fields and fixing gpt to
    /// eGamePrefabType.Effect.
    /// </summary>
    public BulletInfo GetBulletInfo()
    {
        return new BulletInfo { gpt = eGamePrefabType.Effect, effectType = this.effectType, bulletType = this.bulletType, containerType = this.containerType };
    }
}

public class EffectManager : SingletonMono_Destroyable<EffectManager>
{
    /// <summary>
    /// Returns a new Effect on each call. The container defaults to Body and changes only for the
    /// three head effects below.
    /// </summary>
    public static Effect GetEffect(eEffectType effectType)
    {
        Effect effect = new Effect();
        effect.effectType = effectType;
        effect.containerType = eEffectContainerType.Body;

        switch (effectType)
        {
            case eEffectType.CFX4_PlasmaBall:
            case eEffectType.Bomb:
            case eEffectType.Bolt:
            case eEffectType.ElvenArrow:
            case eEffectType.MagicMissile:
            case eEffectType.RainbowBall:
            case eEffectType.BigFireBall:
            case eEffectType.Meteo:
            case eEffectType.FireRock:
            case eEffectType.CFX3_IceBall_A:
            case eEffectType.CFX3_LightBall_A:
            case eEffectType.ArcaneFlash:
            case eEffectType.ArrowFX_Fire:
            case eEffectType.Arrow1:
            case eEffectType.BlueLaserObj:
            case eEffectType.WaterMissle:
            case eEffectType.PoisonMissile:
            case eEffectType.DarkSoulMissile:
            case eEffectType.ArcaneFlash2:
            case eEffectType.FireballFlash:
            case eEffectType.GreenfireFlash:
            case eEffectType.SkullMissile:
            case eEffectType.DarknessArrow:

                // Projectiles in this group use FlyToGoal, while the next group uses
                // FlyToDirection.
                effect.bulletType = eBulletType.FlyToGoal;
                break;

            case eEffectType.MagicArrow:
            case eEffectType.Spear:
            case eEffectType.FireHorseMassive:
            case eEffectType.WaterHorseMassive:
            case eEffectType.IceHammer:
            case eEffectType.LightningBall:
                effect.bulletType = eBulletType.FlyToDirection;
                break;

            // These status visuals are applied directly and placed on the head container instead
            // of the body.
            case eEffectType.StunEffect:
            case eEffectType.VisionBuff:
            case eEffectType.Blind:
                effect.bulletType = eBulletType.Direct;
                effect.containerType = eEffectContainerType.Head;
                break;

            // FireRain is the only type that uses DelayDamage.
            case eEffectType.FireRain:
                effect.bulletType = eBulletType.DelayDamage;
                break;

            // Any effect type not listed above falls back to Direct, attached to the body.
            default:
                effect.bulletType = eBulletType.Direct;
                break;
        }

        return effect;
    }
}
