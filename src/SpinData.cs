/*
 * Holds the spin entries, each with an ID, a name, a RandomRange reward, a SpinType and a
 * CardType, plus an integer kept per SpinType. These are plain holders with no logic.
 */
using System;
using System.Collections.Generic;

public class SpinData
{
    private List<Spin> _spins;
    /// <summary>
    /// One integer per SpinType. The values are stored as assigned, with no normalization here.
    /// </summary>
    private Dictionary<SpinType, int> _spinProbability;

    public List<Spin> Spins { get => _spins; set => _spins = value; }
    public Dictionary<SpinType, int> SpinProbability { get => _spinProbability; set => _spinProbability = value; }
}

public class Spin
{
    private int _id;
    private string _name;
    private RandomRange _reward;
    private SpinType _type;
    private CardType _cardType;

    public int ID { get => _id; set => _id = value; }
    public string Name { get => _name; set => _name = value; }
    public RandomRange Reward { get => _reward; set => _reward = value; }
    public SpinType Type { get => _type; set => _type = value; }
    public CardType CardType { get => _cardType; set => _cardType = value; }
}
