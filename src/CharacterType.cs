// The two characters a bubble, hint or hand can belong to.
public enum CharacterType
{
    Boy,
    Pet
}
