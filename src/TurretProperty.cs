/*
 * Holds a turret's combat values: base values for its star come from TurretData, and every
 * scalable stat is combined from two additive tables. _persistentAddition is rebuilt by Reset from
 * data, tech and hero bonuses. _buffAddition only grows through AddAddition and is not cleared by
 * Reset. Damage, sustained damage and the stat getters add all applicable additions to 1 and
 * multiply the base value by the sum. Damage also grows exponentially with turret level.
 */
using Sirenix.OdinInspector;
using System;

public class TurretProperty
{
    private Turret _turret;
    private TurretPropertyAddition _persistentAddition;
    private TurretPropertyAddition _buffAddition;

    [LabelText("基础伤害")] public double baseDamage;
    [LabelText("伤害指数基")] public float rate;
    [LabelText("伤害范围")] public float damageRange;
    [LabelText("最终伤害系数")] public float finalDamageFactor = 1;
    [LabelText("持续伤害")] public float susDamage;
    [LabelText("持伤时间")] public float susDamageDt;
    [LabelText("持伤间隔")] public float susDamageInterval;
    [LabelText("减速比例")] public float slowDownRate;
    [LabelText("减速时间")] public float slowDownDt;
    [LabelText("攻击速度")] public float shootSpeed;
    [LabelText("攻击距离")] public float shootDistance;
    [LabelText("暴击率")] public float critRate = 0.1f;  // 暴击几率
    [LabelText("暴击伤害加成")] public float critDamageAddition = 1.5f;  // 暴击伤害加成

    public TurretProperty(Turret turret)
    {
        _turret = turret;
        _persistentAddition = new TurretPropertyAddition();
        _buffAddition = new TurretPropertyAddition();
        // Fills base values and persistent additions at once, so _turret.TurretData and Star must
        // already be usable.
        Reset();
    }

    public void Reset()
    {
        var data = _turret.TurretData;
        // Base values depend on star; level enters only later through growth in GetDamage.
        var baseProperties = data.GetBaseProperties(_turret.Star); // 炮塔基础属性
        // 成长指数
        this.rate = baseProperties[TurretPropertyType.DamageRate].value;
        // 伤害
        this.baseDamage = baseProperties[TurretPropertyType.Damage].value;
        // 永久加成
        this._persistentAddition[TurretPropertyType.Damage] = data.GetPropertyAddition(TurretPropertyType.Damage);
        // 科技加成
        this._persistentAddition[TurretPropertyType.Damage] += TechManager.inst.GetPropertyValue(TechPropertyType.Damage);
        // 对地伤害
        _persistentAddition[TurretPropertyType.DamageForGround] = data.GetPropertyAddition(TurretPropertyType.DamageForGround);
        // 对空伤害
        _persistentAddition[TurretPropertyType.DamageForFlight] = data.GetPropertyAddition(TurretPropertyType.DamageForFlight);
        // 对生命值高于50%目标伤害
        _persistentAddition[TurretPropertyType.DamageForHpHigher50] = data.GetPropertyAddition(TurretPropertyType.DamageForHpHigher50);
        _persistentAddition[TurretPropertyType.DamageForHpHigher50] += HeroManager.inst.GetFixedPropertyAddition(data.type, TurretPropertyType.DamageForHpHigher50);
        // 对生命值低于50%目标伤害
        _persistentAddition[TurretPropertyType.DamageForHpLower50] = data.GetPropertyAddition(TurretPropertyType.DamageForHpLower50);
        _persistentAddition[TurretPropertyType.DamageForHpLower50] += HeroManager.inst.GetFixedPropertyAddition(data.type, TurretPropertyType.DamageForHpLower50);
        // 暴击
        _persistentAddition[TurretPropertyType.CritRate] = data.GetPropertyAddition(TurretPropertyType.CritRate);
        // 科技加成
        _persistentAddition[TurretPropertyType.CritRate] += TechManager.inst.GetPropertyValue(TechPropertyType.CritRate);
        _persistentAddition[TurretPropertyType.CritDamage] = data.GetPropertyAddition(TurretPropertyType.CritDamage);
        // 科技加成
        _persistentAddition[TurretPropertyType.CritDamage] += TechManager.inst.GetPropertyValue(TechPropertyType.CritDamage);
        // 攻击范围加成
        this.damageRange = baseProperties[TurretPropertyType.DamageRange].value;
        _persistentAddition[TurretPropertyType.DamageRange] = data.GetPropertyAddition(TurretPropertyType.DamageRange);
        _persistentAddition[TurretPropertyType.DamageRange] += HeroManager.inst.GetFixedPropertyAddition(data.type, TurretPropertyType.DamageRange);
        // 持续伤害
        this.susDamage = baseProperties[TurretPropertyType.SustainedDamage].value;
        this.susDamageDt = baseProperties[TurretPropertyType.SustainedDamageDuration].value;
        this.susDamageInterval = baseProperties[TurretPropertyType.SustainedDamageInterval].value;
        // 减速
        this.slowDownRate = baseProperties[TurretPropertyType.SlowDownRate].value / 100f;
        this.slowDownDt = baseProperties[TurretPropertyType.SlowDownDuration].value;
        _persistentAddition[TurretPropertyType.SlowDownRate] = data.GetPropertyAddition(TurretPropertyType.SlowDownRate);
        _persistentAddition[TurretPropertyType.SlowDownRate] += HeroManager.inst.GetFixedPropertyAddition(data.type, TurretPropertyType.SlowDownRate);
        _persistentAddition[TurretPropertyType.SlowDownDuration] = data.GetPropertyAddition(TurretPropertyType.SlowDownDuration);
        // 攻击速度
        this.shootSpeed = baseProperties[TurretPropertyType.ShootSpeed].value;
        _persistentAddition[TurretPropertyType.ShootSpeed] = data.GetPropertyAddition(TurretPropertyType.ShootSpeed);
        _persistentAddition[TurretPropertyType.ShootSpeed] += TechManager.inst.GetPropertyValue(TechPropertyType.ShootSpeed);
        // 射击距离
        this.shootDistance = baseProperties[TurretPropertyType.ShootDistance].value;
        _persistentAddition[TurretPropertyType.ShootDistance] = data.GetPropertyAddition(TurretPropertyType.ShootDistance);
        _persistentAddition[TurretPropertyType.ShootDistance] += TechManager.inst.GetPropertyValue(TechPropertyType.ShootRange);
    }

    public double GetDamage(Enemy enemy, bool isCrit)
    {
        // At level 1 growth is rate^0 = 1; with rate 1.1 at level 3 it is 1.21.
        double growth = Math.Pow(rate, _turret.Lv - 1);
        float addF = _persistentAddition[TurretPropertyType.DamageForFlight] + _buffAddition[TurretPropertyType.DamageForFlight];
        float addG = _persistentAddition[TurretPropertyType.DamageForGround] + _buffAddition[TurretPropertyType.DamageForGround];
        float addL = _persistentAddition[TurretPropertyType.DamageForHpLower50] + _buffAddition[TurretPropertyType.DamageForHpLower50];
        float addH = _persistentAddition[TurretPropertyType.DamageForHpHigher50] + _buffAddition[TurretPropertyType.DamageForHpHigher50];
        float addC = critDamageAddition + _persistentAddition[TurretPropertyType.CritDamage] + _buffAddition[TurretPropertyType.CritDamage];
        float add = 1 + _persistentAddition[TurretPropertyType.Damage] + _buffAddition[TurretPropertyType.Damage];
        // Exactly one flight-or-ground bonus and exactly one HP bonus are added; an enemy at
        // exactly half HP counts as higher.
        add += enemy.isFlight ? addF : addG;
        add += (enemy.currentHp < 0.5 * enemy.hpBar.maxValue) ? addL : addH;
        // Example: base 100, damage addition 0.2, flying bonus 0.1, low-HP bonus 0.05 gives add
        // 1.35; a crit with addC 1.5 gives 202.5, and at growth 1.21 the result is 245.025.
        double damage = baseDamage * add * (isCrit ? addC : 1) * finalDamageFactor;
        return growth * damage;
    }

    /// <summary>
    /// Same formula as GetDamage, but scaled from susDamage, the per-tick sustained value.
    /// </summary>
    public double GetSusDamage(Enemy enemy, bool isCrit)
    {
        double growth = Math.Pow(rate, _turret.Lv - 1);
        float addF = _persistentAddition[TurretPropertyType.DamageForFlight] + _buffAddition[TurretPropertyType.DamageForFlight];
        float addG = _persistentAddition[TurretPropertyType.DamageForGround] + _buffAddition[TurretPropertyType.DamageForGround];
        float addL = _persistentAddition[TurretPropertyType.DamageForHpLower50] + _buffAddition[TurretPropertyType.DamageForHpLower50];
        float addH = _persistentAddition[TurretPropertyType.DamageForHpHigher50] + _buffAddition[TurretPropertyType.DamageForHpHigher50];
        float addC = critDamageAddition + _persistentAddition[TurretPropertyType.CritDamage] + _buffAddition[TurretPropertyType.CritDamage];
        float add = 1 + _persistentAddition[TurretPropertyType.Damage] + _buffAddition[TurretPropertyType.Damage];
        add += enemy.isFlight ? addF : addG;
        add += (enemy.currentHp < 0.5 * enemy.hpBar.maxValue) ? addL : addH;
        double damage = susDamage * add * (isCrit ? addC : 1) * finalDamageFactor;
        return growth * damage;
    }

    /// <summary>
    /// Buffs accumulate with no cap or reset here; a negative val lowers the addition.
    /// </summary>
    public void AddAddition(TurretPropertyType type, float val)
    {
        _buffAddition[type] += val;
    }

    /// <summary>
    /// Crit rate is additive: the base 0.1 plus a 0.05 addition gives 0.15.
    /// </summary>
    public float CritRate =>
        critRate + _persistentAddition[TurretPropertyType.CritRate] + _buffAddition[TurretPropertyType.CritRate];

    /// <summary>
    /// Multiplicative scaling: a shootSpeed of 2 with 0.25 total addition gives 2.5.
    /// </summary>
    public float ShootSpeed => shootSpeed * (1 + _persistentAddition[TurretPropertyType.ShootSpeed] + _buffAddition[TurretPropertyType.ShootSpeed]);
    public float ShootDistance => shootDistance * (1 + _persistentAddition[TurretPropertyType.ShootDistance] + _buffAddition[TurretPropertyType.ShootDistance]);
    public float DamageRange => damageRange * (1 + _persistentAddition[TurretPropertyType.DamageRange] + _buffAddition[TurretPropertyType.DamageRange]);
    public float SlowDownRate => slowDownRate * (1 + _persistentAddition[TurretPropertyType.SlowDownRate] + _buffAddition[TurretPropertyType.SlowDownRate]);
    /// <summary>
    /// When the base slow rate is at least 1, slow-rate additions also lengthen the duration;
    /// otherwise only the persistent duration addition applies. Example: duration 2, rate 0.5 and a
    /// duration addition of 0.5 give 3.
    /// </summary>
    public float SlowDownDt => slowDownDt * (slowDownRate >= 1 ? 1 + _persistentAddition[TurretPropertyType.SlowDownRate] + _buffAddition[TurretPropertyType.SlowDownRate] + _persistentAddition[TurretPropertyType.SlowDownDuration] : 1 + _persistentAddition[TurretPropertyType.SlowDownDuration]);
}
