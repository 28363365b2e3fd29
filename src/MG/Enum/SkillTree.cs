namespace MG.Enum {
    /// <summary>
    /// The skills that a pickup can give and a skill button can use.
    /// </summary>
    public enum SkillTree {
        Fireball,
        Freeze
    }
}
