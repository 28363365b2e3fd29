namespace MG.Enum {
    /// <summary>
    /// The skill in force for the current kick; Game_Manager resets it to None on every reset.
    /// </summary>
    public enum ActiveSkill {
        None,
        Freeze,
        Fireball
    }
}
