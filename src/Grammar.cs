/*
 * Stores a grammar as a map from symbol names to nonterminals, each holding a list of expansions
 * parsed into terminal and nonterminal components. The structs share their data through the
 * Dictionary and List references they hold, so copies of a Grammar or Nonterminal still change the
 * same symbols. GetExpansion picks from the older half of a symbol's list and moves the pick to
 * the end, which spreads repeats apart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public struct Grammar{
	private Dictionary<string, Nonterminal> symbolDict;

	private string name;

	/// <summary>
	/// Seeds an ERROR symbol with one expansion, which GetExpansion returns for any unknown symbol.
	/// </summary>
	public Grammar(string _name){
		name = _name;
		symbolDict = new Dictionary<string, Nonterminal>();
        symbolDict.Add("ERROR", new Nonterminal("Error"));
        symbolDict["ERROR"].Add("<!REQUEST COULD NOT BE PROCESSED!>");
	}
	
	#region Accessors/Mutators

	public Dictionary<string, Nonterminal> SymbolDict{
		get{
			return symbolDict;
		}
	}
	
	public string Name{
		get{
			return name;
		}
	}

	#endregion

    #region Public Methods

    public bool HasSymbol(string symbol)
    {
        return symbolDict.ContainsKey(symbol);
    }

    /// <summary>
    /// An existing symbol is kept, so a second line for the same symbol adds its expansions to
    /// those already there.
    /// </summary>
    public void AddSymbol(string symbol)
    {
        if (!symbolDict.ContainsKey(symbol))
        {
            symbolDict[symbol] = new Nonterminal(symbol);
        }
    }

    /// <summary>
    /// The indexer returns a copy of the Nonterminal struct, but Add changes the list that copy
    /// refers to, so the change shows through the dictionary.
    /// </summary>
    public void AddExpansion(string symbol, string expansion)
    {
        if (symbolDict.ContainsKey(symbol))
        {
            SymbolDict[symbol].Add(expansion);
        }
    }

    public Expansion GetExpansion(string symbol)
    {
        if (symbolDict.ContainsKey(symbol))
        {
            return symbolDict[symbol].GetExpansion();
        }
        else
        {
            return symbolDict["ERROR"].GetExpansion();
        }
    }

    #endregion Public Methods
}

public struct Nonterminal
{
    private List<Expansion> expansions;

    public List<Expansion> Expansions { get { return expansions; } }

    private string symbol;

    public string Symbol {  get { return symbol; } }

    public Nonterminal(string _symbol)
    {
        symbol = _symbol;
        expansions = new List<Expansion>();
    }

    public void Add(string expansion)
    {
        Expansions.Add(new Expansion(expansion));
    }

    /// <summary>
    /// Selects a random expansion from the first half of this nonterminals expansion list, as well as moving that expansion to the end of the list.
    /// This has the effect that it is unlikely to have any duplicates in earshot. 
    /// </summary>
    public Expansion GetExpansion()
    {
        // Integer Range excludes its upper bound. With 4 expansions the index is 0 or 1. With 3 or
        // fewer it is always 0, so the list simply rotates.
        int index = UnityEngine.Random.Range(0, expansions.Count / 2);
        Expansion _return = expansions[index];
        expansions.RemoveAt(index);
        expansions.Add(_return);
        return _return;
    }
}

public struct Expansion
{
    private List<ExpansionComponent> components;

    /// <summary>
    /// Text between '#' signs is a nonterminal. Splitting "Hello #name#!" gives "Hello ", "name"
    /// and "!", where even positions are terminals and odd positions are symbols.
    /// </summary>
    public Expansion(string symbol)
    {
        components = new List<ExpansionComponent>();
        string[] c = symbol.Split('#');
        for (int i = 0; i < c.Length; i++)
        {
            components.Add(new ExpansionComponent((i % 2 == 0), c[i]));
        }
    }

    public List<ExpansionComponent> Components { get { return components; } }

    public int Length { get { return components.Count; } }

    public ExpansionComponent Get(int value)
    {
        return components[value];
    }
}

public struct ExpansionComponent
{
    private bool isTerminal;

    public bool IsTerminal { get { return isTerminal; } }

    private string symbol;

    public string Symbol { get { return symbol; } }

    public ExpansionComponent(bool _isTerminal, string _symbol)
    {
        isTerminal = _isTerminal;
        // Newlines inside a component become spaces.
        symbol = _symbol.Replace('\n',' ');
    }
}
