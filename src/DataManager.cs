/*
 * Loads the game's tables and song list from TextAsset files under Resources/Data and caches each
 * one in a static dictionary, so each file is parsed once per run and never read again. ReadRows
 * turns a file into one column-to-text map per row. ReadTable builds a T from each row by
 * reflection, while ReadMusic parses the song table by hand into two dictionaries that share the
 * same ids.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The game's tables under Resources/Data, read on first use. Each is tab separated: a header of
/// field names, then a row a record keyed by its id.
/// </summary>
public static class DataManager
{
    /// <summary>
    /// Each cache stays null until its first getter call and is then kept for the rest of the run.
    /// </summary>
    private static Dictionary<int, BallSkin> ballSkinDict;
    private static Dictionary<int, StageStory> stageStoryDict;
    private static Dictionary<int, StageStory> stageStoryNewDict;
    private static Dictionary<int, StageEndless> stageEndlessDict;
    private static Dictionary<int, string> musicNameDict;
    private static Dictionary<int, int[]> musicNotesDict;

    public static Dictionary<int, BallSkin> GetBallSkinDataDict()
    {
        if (ballSkinDict == null)
        {
            ballSkinDict = ReadTable<BallSkin>("BallSkin");
        }
        return ballSkinDict;
    }

    public static BallSkin GetBallSkinByID(int id)
    {
        // The dictionary indexer throws KeyNotFoundException for an id not in the table;
        // GetMusicNotesByID is the one getter here that returns null instead.
        return GetBallSkinDataDict()[id];
    }

    /// <summary>
    /// Group A's story levels.
    /// </summary>
    public static int GetStageStoryCount()
    {
        return StageStories().Count;
    }

    public static StageStory GetStageStoryByID(int id)
    {
        return StageStories()[id];
    }

    /// <summary>
    /// Group B's story levels.
    /// </summary>
    public static int GetStageStoryNewCount()
    {
        return StageStoriesNew().Count;
    }

    public static StageStory GetStageStoryNewByID(int id)
    {
        return StageStoriesNew()[id];
    }

    public static int GetStageEndlessCount()
    {
        return StageEndlesses().Count;
    }

    public static StageEndless GetStageEndlessByID(int id)
    {
        return StageEndlesses()[id];
    }

    public static string GetMusicNameByID(int id)
    {
        ReadMusic();
        return musicNameDict[id];
    }

    /// <summary>
    /// The song's notes, 1 to 7; null for an id with no song.
    /// </summary>
    public static int[] GetMusicNotesByID(int id)
    {
        ReadMusic();
        int[] notes;
        musicNotesDict.TryGetValue(id, out notes);
        return notes;
    }

    private static Dictionary<int, StageStory> StageStories()
    {
        if (stageStoryDict == null)
        {
            stageStoryDict = ReadTable<StageStory>("StageStory");
        }
        return stageStoryDict;
    }

    private static Dictionary<int, StageStory> StageStoriesNew()
    {
        if (stageStoryNewDict == null)
        {
            stageStoryNewDict = ReadTable<StageStory>("StageStoryNew");
        }
        return stageStoryNewDict;
    }

    private static Dictionary<int, StageEndless> StageEndlesses()
    {
        if (stageEndlessDict == null)
        {
            stageEndlessDict = ReadTable<StageEndless>("StageEndless");
        }
        return stageEndlessDict;
    }

    private static void ReadMusic()
    {
        // Only musicNameDict is checked, because both dictionaries are filled in the same pass.
        if (musicNameDict != null)
        {
            return;
        }

        musicNameDict = new Dictionary<int, string>();
        musicNotesDict = new Dictionary<int, int[]>();
        foreach (Dictionary<string, string> row in ReadRows("Music"))
        {
            int id = int.Parse(row["id"]);
            musicNameDict.Add(id, row["name"]);
            // The notes cell is a comma list: "3,1,5" becomes {3, 1, 5}, and a non-numeric entry
            // makes int.Parse throw.
            musicNotesDict.Add(id, Array.ConvertAll(row["notes"].Split(','), int.Parse));
        }
    }

    /// <summary>
    /// Every column but id sets the field of the same name.
    /// </summary>
    private static Dictionary<int, T> ReadTable<T>(string name) where T : new()
    {
        Dictionary<int, T> dict = new Dictionary<int, T>();
        foreach (Dictionary<string, string> row in ReadRows(name))
        {
            T item = new T();
            foreach (KeyValuePair<string, string> cell in row)
            {
                // GetField finds public fields, inherited ones too, so StageStory rows also fill
                // the StageEndless columns; a column with no such field, like id on BallSkin, is
                // skipped.
                FieldInfo field = typeof(T).GetField(cell.Key);
                if (field != null)
                {
                    // With the invariant culture, decimals in the file use a dot: "2.5" read into
                    // a float field gives 2.5 whatever the device locale.
                    field.SetValue(item, Convert.ChangeType(cell.Value, field.FieldType, CultureInfo.InvariantCulture));
                }
            }
            // A repeated id makes Dictionary.Add throw ArgumentException.
            dict.Add(int.Parse(row["id"]), item);
        }
        return dict;
    }

    private static List<Dictionary<string, string>> ReadRows(string name)
    {
        TextAsset asset = Resources.Load<TextAsset>("Data/" + name);
        // Removing carriage returns lets files with Windows line ends split like Unix ones,
        // leaving no stray character in the last cell.
        string[] lines = asset.text.Replace("\r", "").Split('\n');
        string[] header = lines[0].Split('\t');
        List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
        for (int i = 1; i < lines.Length; i++)
        {
            // Blank or whitespace-only lines, such as the one after a final newline, are skipped.
            if (lines[i].Trim().Length == 0)
            {
                continue;
            }
            string[] cells = lines[i].Split('\t');
            Dictionary<string, string> row = new Dictionary<string, string>();
            for (int j = 0; j < header.Length; j++)
            {
                row.Add(header[j], cells[j]);
            }
            rows.Add(row);
        }
        return rows;
    }
}
