/*
 * Checks a CFG grammar in three ways: that the shipped character grammar validates without
 * complaint and expands every symbol the game asks for, that lines are parsed into symbols and
 * alternatives, and that missing or endlessly recursive symbols show up as markers in the expanded
 * text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

public class GrammarTests
{
    [Fact]
    public void TheLadiesGrammarDefinesEverySymbolTheyAskFor()
    {
        CFG grammar = new CFG("Fanny", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "CharacterGrammar.txt")));
        StringWriter log = new StringWriter();
        // Console output is redirected before Validate runs, so the exact assertion below fails if
        // Validate prints anything besides its heading line.
        Console.SetOut(log);
        grammar.Validate();
        Assert.Equal("Validating grammar Fanny", log.ToString().Trim());

        // The name families built below add up to 4 + 36 + 36 + 28 + 8 = 112 symbols; for example,
        // twelve topics times question, connector and ref give 36.
        List<string> symbols = new List<string> { "claimBachelor", "removeBachelor", "resultIntro", "resultNoMatch" };
        foreach (string topic in new string[] { "William", "Frederick", "Charles", "Fanny", "Jane", "Elizabeth", "Wealth", "Faith", "Ambition", "Personal", "Family", "Society" })
        {
            symbols.AddRange(new string[] { "question" + topic, "connector" + topic, "ref" + topic });
        }
        foreach (string theme in new string[] { "Personal", "Family", "Society" })
        {
            foreach (string prop in new string[] { "Wealth", "Faith", "Ambition" })
            {
                // Each theme and property pair needs all four sign combinations, so there are 3 ×
                // 3 × 4 = 36 request symbols.
                symbols.AddRange(new string[] { "request" + theme + prop + "PosPos", "request" + theme + prop + "PosNeg", "request" + theme + prop + "NegPos", "request" + theme + prop + "NegNeg" });
            }
        }
        foreach (string strength in new string[] { "Major", "Minor" })
        {
            foreach (string kind in new string[] { "Harmony", "Conflict" })
            {
                symbols.AddRange(new string[] { "match" + kind + strength, "matchUtteranceClaimed" + kind + strength, "matchUtteranceRemoved" + kind + strength });
            }
            foreach (string part in new string[] { "Personal", "Family", "Society", "Overall" })
            {
                symbols.AddRange(new string[] { "result" + part + "Pleased" + strength, "result" + part + "Displeased" + strength });
            }
        }
        foreach (string emotion in new string[] { "admiration", "fearsConfirmed", "happyFor", "pity", "pride", "reproach", "satisfaction", "shame" })
        {
            symbols.Add(emotion + "Utterance");
        }

        foreach (string symbol in symbols)
        {
            string line = grammar.Expand(symbol);
            // These are the markers Expand writes for an undefined symbol and for runaway
            // recursion, as the last test shows.
            Assert.DoesNotContain("DOES NOT EXIST", line);
            Assert.DoesNotContain("MAX DEPTH", line);
        }
    }

    [Fact]
    public void LinesParseIntoSymbolsAndAlternatives()
    {
        // A line without a colon defines nothing, text after a second colon is dropped, and
        // semicolons separate alternatives.
        CFG grammar = new CFG("Test", "no colon here\ngreeting: Hello #name#!: dropped\nname: Anne; Beth\n");

        Assert.False(grammar.grammar.HasSymbol("no colon here"));
        Assert.Equal("Hello Anne!", grammar.Expand("greeting"));
        // Two expansions in a row give Anne first and then Beth.
        Assert.Equal("Hello Beth!", grammar.Expand("greeting"));
    }

    [Fact]
    public void MissingSymbolsAndEndlessRulesShowAMarker()
    {
        CFG grammar = new CFG("Test", "loop: again #loop#\n");

        Assert.Equal("<SYMBOL 'missing' DOES NOT EXIST!>", grammar.Expand("missing"));
        // The rule refers to itself, so expansion stops at the depth limit and ends with a marker
        // naming the last symbol.
        Assert.EndsWith("again <MAX DEPTH EXCEEDED, LAST SYMBOL: loop!>", grammar.Expand("loop"));
    }
}
