// Stand-in for the game's global pieces that TelsaTo touches (Game, Hud, Localization,
// FejdStartup, StringExtensionMethods). The game can't be had here: the hud records its flashes,
// Localization keeps the selected language and its words, and the hash is the game's stable
// string hash. Methods that TelsaTo patches are never inlined.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;

public class Game : MonoBehaviour
{
    public static float m_adrenalineRate = 1f;
}

public class Hud : MonoBehaviour
{
    public static Hud instance;

    public int m_adrenalineBarFlashes;

    public void AdrenalineBarFlash()
    {
        m_adrenalineBarFlashes++;
    }
}

public class FejdStartup : MonoBehaviour
{
    /// <summary>
    /// The main menu builds its GUI here; the stand-in has none.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetupGui()
    {
    }
}

public class Localization
{
    public static Localization instance = new Localization();

    private readonly Dictionary<string, string> m_words = new Dictionary<string, string>();
    private string m_language = "English";

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetupLanguage(string language)
    {
        m_language = language;
    }

    /// <summary>
    /// Reads a translation table: a header row naming the languages after the key column, then
    /// one row per word. Adds the words of the given language; false when it has no column.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool LoadCSV(string csv, string language)
    {
        string[] rows = csv.Split('\n');
        int column = Array.IndexOf(rows[0].Trim().Split(','), language);
        if (column < 1) return false;
        for (int i = 1; i < rows.Length; i++)
        {
            string[] cells = rows[i].Trim().Split(',');
            if (cells.Length > column) AddWord(cells[0], cells[column]);
        }
        return true;
    }

    public string GetSelectedLanguage()
    {
        return m_language;
    }

    public void AddWord(string key, string value)
    {
        m_words[key] = value;
    }

    /// <summary>
    /// Replaces each $word token that has a word; unknown tokens stay as they are.
    /// </summary>
    public string Localize(string text)
    {
        return Regex.Replace(text, @"\$(\w+)", match => m_words.TryGetValue(match.Groups[1].Value, out string word) ? word : match.Value);
    }
}

public static class StringExtensionMethods
{
    public static int GetStableHashCode(this string str)
    {
        unchecked
        {
            int hash1 = 5381;
            int hash2 = hash1;
            for (int i = 0; i < str.Length; i += 2)
            {
                hash1 = ((hash1 << 5) + hash1) ^ str[i];
                if (i == str.Length - 1)
                    break;
                hash2 = ((hash2 << 5) + hash2) ^ str[i + 1];
            }
            return hash1 + (hash2 * 1566083941);
        }
    }
}
