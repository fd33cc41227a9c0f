/*
 * Chat participant record with id, name and avatar fixed in the constructor; the private setters
 * have empty bodies, so writes through them change nothing.
 */
using UnityEngine;
[System.Serializable]
public class Player {
    private string _name;

    private Sprite _avatar;

    private int _id;

    public Player(int id,string name, Sprite avatar)
    {
        _id = id;
        _name = name;
        _avatar = avatar;
    }

    public string Name
    {
        get { return _name; }
        private set { }
    }

    public Sprite Avatar
    {
        get { return _avatar; }
        private set { }
    }

    public int ID
    {
        get { return _id; }
        private set { }
    }
}
