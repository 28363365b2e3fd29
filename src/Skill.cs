/// <summary>
/// Defines skill upgrade parameters. A base class holds the level cap and a linear upgrade cost.
/// Four subclasses have Calc methods that turn a level into a cooldown, target count, kick speed or
/// life values. The parameterless constructors supply defaults, and the other constructors take
/// every value from the caller.
/// </summary>
public class Skill
{
    public int base_UpgradeCost;
    public int maxLevel;
    
    public Skill( int maxLevel, int base_UpgradeCost)
    {
        this.maxLevel = maxLevel;
        this.base_UpgradeCost = base_UpgradeCost;
    }

    public int CalcUpgradeCost(int level)
    {
        // Cost grows linearly: a base of 500 at level 3 costs 1500.
        return (base_UpgradeCost * level);
    }
}

public class Fireball : Skill
{
    int base_cooldown;
    public int affectedNumbers;

    public Fireball() : base(5,500)
    {
        base_cooldown = 9;
        affectedNumbers = 1;
    }

    public Fireball(int maxLevel, int base_UpgradeCost, int base_cooldown, int affectedNumbers) : base(maxLevel, base_UpgradeCost)
    {
        this.maxLevel = maxLevel;
        this.base_UpgradeCost = base_UpgradeCost;
        this.base_cooldown = base_cooldown;
        this.affectedNumbers = affectedNumbers;
    }

    public int CalcCoolDown(int level)
    {
        // Each level above 1 takes one off, so a base of 9 at level 5 gives 5.
        return (base_cooldown-(level-1));
    }

    public int CalcAffectedNumbers(int level)
    {
        // This rounds level / 2 up: level 3 gives 1 + 1 = 2, level 4 gives 0 + 2 = 2 and level 5
        // gives 3.
        return (level % 2 + (level / 2));
    }

}
public class Freeze : Skill
{
    int base_cooldown;
    public int affectedNumbers;

    public Freeze() : base(5,500)
    {
        base_cooldown = 9;
        affectedNumbers = 1;
    }

    public Freeze(int maxLevel, int base_UpgradeCost, int base_cooldown, int affectedNumbers) : base(maxLevel, base_UpgradeCost)
    {
        this.maxLevel = maxLevel;
        this.base_UpgradeCost = base_UpgradeCost;
        this.base_cooldown = base_cooldown;
        this.affectedNumbers = affectedNumbers;
    }

    public int CalcCoolDown(int level)
    {
        return (base_cooldown - (level - 1));
    }

    public int CalcAffectedNumbers(int level)
    {
        // This uses the same rounding up of level / 2 as Fireball.
        return (level % 2 + (level / 2));
    }

}
public class KickSpeed : Skill
{
    float speed;

    float maxSpd = 0.015f;

    public KickSpeed() : base(20, 100)
    {
        this.speed = 5f;
        this.maxSpd = 0.015f;
    }

    public KickSpeed(int maxLevel, int base_UpgradeCost, float maxSpd ) : base(maxLevel, base_UpgradeCost)
    {
        this.maxLevel = maxLevel;
        this.base_UpgradeCost = base_UpgradeCost;
        this.maxSpd = maxSpd;
    }

    public float CalcKickSpeed(int level)
    {
        // The result scales linearly with level: 5 * 20 * 0.01 = 1, so level 20 returns exactly
        // maxSpd, which is 0.015 by default.
        return (5*level*0.01f*maxSpd);
    }
}
public class Life : Skill
{
    public int base_cooldown;
    public int maxLifes;
    
    public Life() : base(3, 3000)
    {
        this.base_cooldown = 10;
        this.maxLifes = 3;
    }

    public Life(int maxLevel, int base_UpgradeCost, int base_cooldown, int maxLifes) : base(maxLevel, base_UpgradeCost)
    {
        this.maxLevel = maxLevel;
        this.base_UpgradeCost = base_UpgradeCost;
        this.base_cooldown = base_cooldown;
        this.maxLifes = maxLifes;
    }

    public int CalcCoolDown(int level)
    {
        // The level is ignored, and the cooldown stays at its base value.
        return (base_cooldown);
    }

    public int CalcMaxLives(int level)
    {
        // Maximum lives equal the level, so level 3 gives 3.
        return (level);
    }

    public bool CheckRegen(int level)
    {
        // Regeneration is on from level 2 upward.
        return (level > 1);
    }
}
