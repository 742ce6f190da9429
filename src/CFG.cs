/*
 * Builds a text-generation grammar from a definition file and expands its symbols into random
 * strings. The constructor parses lines of the form "symbol: expansion; expansion" into a Grammar.
 * Expand then recursively replaces each nonterminal with one of its expansions, and Validate logs
 * any references to symbols that were never defined.
 */
using System.Collections.Generic;
using UnityEngine;

public class CFG
{
    private const int MAX_DEPTH = 10;
    public Grammar grammar;

    /// <summary>
    /// For example, "greeting: Hello #name#; Hi" adds the symbol greeting with two expansions,
    /// "Hello #name#" and "Hi". Lines without a colon, blank expansions and any text after a second
    /// colon are ignored.
    /// </summary>
    public CFG(string name, string file)
    {
        grammar = new Grammar(name);
        string[] lines = file.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            if (!string.IsNullOrEmpty(lines[i]) && lines[i].Contains(":"))
            {
                string[] components = lines[i].Split(':');
                string symbol = CleanString(components[0]);
                string expansion = CleanString(components[1]);

                if (!string.IsNullOrEmpty(symbol) && !string.IsNullOrEmpty(expansion))
                {
                    grammar.AddSymbol(symbol);
                    string[] expansions = (expansion).Split(';');
                    for (int j = 0; j < expansions.Length; j++)
                    {
                        string expansion_j = CleanString(expansions[j]);
                        if (!string.IsNullOrEmpty(expansion_j))
                        {
                            grammar.AddExpansion(symbol, expansion_j);
                        }
                    }
                }
            }
        }
        
        
    }

    /// <summary>
    /// Trim also removes a trailing carriage return, so files with Windows line endings parse the
    /// same way.
    /// </summary>
    private string CleanString(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }
        text = text.Replace('\n', ' ');
        text = text.Trim();
        return text;
    }
	
	public string Expand(string symbol){
		return Expand(symbol,0);
	}

    /// <summary>
    /// depth counts nested nonterminals. A symbol that keeps expanding into itself stops after ten
    /// levels and leaves the marker text in the output.
    /// </summary>
    private string Expand(string symbol, int depth)
    {
        if(depth >= MAX_DEPTH)
        {
            return "<MAX DEPTH EXCEEDED, LAST SYMBOL: " + symbol + "!>";
        }

        if (grammar.HasSymbol(symbol))
        {
            Expansion expansion = grammar.GetExpansion(symbol);
            string result = string.Empty;
            for(int i = 0; i < expansion.Length; i++)
            {
                ExpansionComponent component = expansion.Get(i);
                if (component.IsTerminal)
                {
                    result += component.Symbol;
                }
                else
                {
                    result += Expand(component.Symbol, depth + 1);
                }
            }
            return result;
        }
        else
        {
            return "<SYMBOL '" + symbol + "' DOES NOT EXIST!>";
        }
    }
	
	/// <summary>
	/// Logs every nonterminal reference, in any expansion, whose symbol has no entry in the
	/// grammar.
	/// </summary>
	public void Validate(){
		Debug.Log("Validating grammar " + grammar.Name);
		
		List<string> keys = new List<string>();
		foreach(string k in grammar.SymbolDict.Keys){
			keys.Add(k);
		}
		
		foreach(Nonterminal nt in grammar.SymbolDict.Values){
			foreach(Expansion exp in nt.Expansions){
				foreach(ExpansionComponent ec in exp.Components){
					if(!ec.IsTerminal && !keys.Contains(ec.Symbol)){
						Debug.Log("In grammar " + grammar.Name + " symbol " + ec.Symbol + " does not exist");
					}
				}
			}
		}
	}
}
