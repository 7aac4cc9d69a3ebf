 
/// <summary>
/// Plain data record of a player's id, names, identifier and save.
/// </summary>
public class PlayerAccount {
    public int id;

    public string firstName;

    public string lastName;

    public string identifier;

    public string save;
   
}
