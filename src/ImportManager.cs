using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Central CSV reader: managers pass their TextAsset here and pull per-entity columns by header
/// name.
/// </summary>
public class ImportManager : GameClass {

	public Manager[] managers;
	public ConversationManager conversationManager;
	public TutorialManager tutorialManager;
	double number;
	
	// Get data & Load data
	public List<GameEntity> GetAllGameEntities ()
	{
		List<GameEntity> gameEntityArray = new List<GameEntity>();
		
		// Entities are collected in manager order; managers returning null add nothing.
		for (int i = 0; i < managers.Length; i++)
		{
			GameEntity[] tempEntities = managers[i].GetAllEntitiesForLoadData();
			if(tempEntities != null)
			{
				for(int j = 0; j < tempEntities.Length; j++)
				{
					gameEntityArray.Add(tempEntities[j]);
				}
			}
		}
		
		return gameEntityArray;
	}
	
	
	public void LoadAllData ()
	{
		// LOAD POINT
		// Load all the managers in order, because some will be premise dependent.
		for (int i = 0; i < managers.Length; i++)
		{
			managers[i].LoadData(this);
		}
	}
	
	public void LoadConversationData()
	{
		conversationManager.LoadData(this);
		tutorialManager.LoadData(this);
	}
	
	public void RebuildAllData ()
	{
		// LOAD POINT
		// Load all the managers in order, because some will be premise dependent.
		for (int i = 0; i < managers.Length; i++)
		{
			managers[i].RebuildData(this);
		}
	}
	
	
	
	
	/// <summary>
	/// Only the exact text "TRUE" in the first value counts as true; "true" or "1" give false.
	/// </summary>
	public bool GetBool (TextAsset newAsset, string entityID, string key)
	{
		string[] tempString = GetStringArray(newAsset, entityID, key);
		if(tempString.Length > 0 && tempString[0] == "TRUE")
		{
			return true;
		}
		return false;
	}
	
	
	/// <summary>
	/// Uses only the first value of the column; an entity with no values in it throws on the index.
	/// </summary>
	public CurrencyID GetCurrencyID (TextAsset newAsset, string entityID, string key)
	{
		CurrencyID[] tempCurrencies = GetCurrencyIDArray(newAsset, entityID, key);
		return tempCurrencies[0];
	}
	
	public BonusID GetBonusID (TextAsset newAsset, string entityID, string key)
	{
		BonusID[] tempBonusIDs = GetBonusIDArray(newAsset, entityID, key);
		return tempBonusIDs[0];
	}
	
	
	public string GetString (TextAsset newAsset, string entityID, string key)
	{
		string[] tempString = GetStringArray(newAsset, entityID, key);

		return tempString[0];
	}
	
	
	public double GetDouble (TextAsset newAsset, string entityID, string key)
	{
		double[] tempDouble = GetDoubleArray(newAsset, entityID, key);
		
		return tempDouble[0];
	}
	

	
	public ConversationID[] GetConversationIDArray (TextAsset newAsset, string entityID, string key)
	{
		string[] tempString = GetStringArray(newAsset, entityID, key);
		List<ConversationID> tempList = new List<ConversationID>();
		for (int i = 0; i < tempString.Length; i++)
		{
			// Enum.Parse is case-sensitive and throws on any cell text not matching a
			// ConversationID name.
			tempList.Add((ConversationID)System.Enum.Parse(typeof(ConversationID), tempString[i]));
		}
		
		return tempList.ToArray();
	}

	public CurrencyID[] GetCurrencyIDArray (TextAsset newAsset, string entityID, string key)
	{
		string[] tempString = GetStringArray(newAsset, entityID, key);
		List<CurrencyID> tempList = new List<CurrencyID>();
		for (int i = 0; i < tempString.Length; i++)
		{
			tempList.Add((CurrencyID)System.Enum.Parse(typeof(CurrencyID), tempString[i]));
		}
		
		return tempList.ToArray();
	}
	
	public BonusID[] GetBonusIDArray (TextAsset newAsset, string entityID, string key)
	{
		string[] tempString = GetStringArray(newAsset, entityID, key);
		List<BonusID> tempList = new List<BonusID>();
		for (int i = 0; i < tempString.Length; i++)
		{
			tempList.Add((BonusID)System.Enum.Parse(typeof(BonusID), tempString[i]));
		}
		
		return tempList.ToArray();
	}

	/// <summary>
	/// Cells that fail double.TryParse are dropped, so result indexes can shift against the rows,
	/// e.g. "5","","7" gives [5, 7].
	/// </summary>
	public double[] GetDoubleArray (TextAsset newAsset, string entityID, string key)
	{
		// The shared number field is overwritten on every parse and holds the last parsed value
		// afterwards.
		string[] tempStringArray = GetImportData(newAsset, entityID, key);
		List<double> tempDoubleList = new List<double>();
		for (int i = 0; i < tempStringArray.Length; i++)
		{
			if(double.TryParse(tempStringArray[i], out number))
			{
				tempDoubleList.Add(number);
			}
		}
		return tempDoubleList.ToArray();
	}
	
	public string[] GetStringArray (TextAsset newAsset, string entityID, string key)
	{
		return GetImportData(newAsset, entityID, key);
	}
	
	
	// Get Import Data by using datatableString.
	// This is the link to the text and all the managers and they will gather data from here.
	// NOTE: it should stop if it goes to next EntityID.
	public string[] GetImportData (TextAsset newAsset, string entityID, string newKey)
	{
		Dictionary<string, List<string>> dataTable = LoadDataString (newAsset, entityID);
		// Each call re-splits the whole file, so cost grows with file size times lookups.
		foreach(string key in dataTable.Keys)
		{
			if(key == newKey)
			{
				List<string> values = dataTable[key];
				return values.ToArray();
			}
		}
		return null;
	}
	
	
	
	
	// These Functions are called when the game first loads, because it needs to grab and instantiate the entities.
	public int GetNumberOfIDs(TextAsset textFile)
	{
		return GetEntityIDsAsString(textFile).Count;
	}
	
	public EntityID[] GetEntityIDsAsEntityIDs(TextAsset textFile)
	{
		string[] entityIDs = GetEntityIDsAsString(textFile).ToArray();
		List<EntityID> tempEntityID = new List<EntityID>();
		for (int i = 0; i < entityIDs.Length; i++)
		{
			tempEntityID.Add((EntityID)System.Enum.Parse(typeof(EntityID), entityIDs[i]));
		}
		
		return tempEntityID.ToArray();
	}

	public CurrencyID[] GetEntityIDsAsCurrencyIDs(TextAsset textFile)
	{
		string[] entityIDs = GetEntityIDsAsString(textFile).ToArray();
		List<CurrencyID> tempCurrencyID = new List<CurrencyID>();
		for (int i = 0; i < entityIDs.Length; i++)
		{
			tempCurrencyID.Add((CurrencyID)System.Enum.Parse(typeof(CurrencyID), entityIDs[i]));
		}
		
		return tempCurrencyID.ToArray();
	}
	
	public List<string> GetEntityIDsAsString(TextAsset textFile)
	{
		// "\n\r"[1] is '\r', so rows are split on carriage return and each later row still begins
		// with the '\n' of the line break.
		string[] rows = textFile.text.Split("\n\r"[1]);
		List<string> returnList = new List<string>();
		// Row 0 is the header and is skipped; rows with an empty first cell are continuation rows
		// and are not counted as IDs.
		for (int i = 1; i < rows.Length; i++)
		{
			// Drops the leading '\n' left by the '\r' split; this assumes every row after the
			// header starts with it.
			rows[i] = rows[i].Substring(1, rows[i].Length - 1); // Because Unity puts a \r \n at end, get rid of \n
			List<string> cols = splitRow(rows[i]);
			if(cols.Count > 0 && cols[0] != string.Empty)
			{
				returnList.Add(cols[0]);
			}
		}
		
		return returnList;
	}
	
	

	
	// This function is to check if the column exists because it's being added as a new addition to the framework.
	// Trying to protect from older games failing.
	public bool DoesColumnExist(TextAsset textFile, string columnID)
	{
		// Only the header row is read, so this is cheap relative to LoadDataString.
		string[] rows = textFile.text.Split("\n\r"[1]);
		List<string> cols = splitRow(rows[0]);
		foreach(string col in cols)
		{
			if(col == columnID)
			{
				return true;
			}
		}
		return false;
	}
	
	// This the major link to the text file. Grab all the keys from the header, only stop looking when it find's the next entityID.
	// Grab all the data from the text file
	// datatable<key, values>
	
	public Dictionary<string, List<string>> LoadDataString (TextAsset textFile, string entityID)
	{
		// Rows after the matching ID row whose first cell is empty belong to the same entity; each
		// adds one more value per column. E.g. ID row "A,1" plus row ",2" gives key -> ["1","2"].
		string[] rows = textFile.text.Split("\n\r"[1]);
		List<string> headers = splitRow(rows[0]);
		bool foundTheStart = false;
		Dictionary<string, List<string>> newDataRow = new Dictionary<string, List<string>>();
		
		for (int i = 1; i < rows.Length; i++)
		{
			rows[i] = rows[i].Substring(1, rows[i].Length - 1); // Because Unity puts a \r \n at end, get rid of \n
			List<string> cols = splitRow(rows[i]);
			// An empty row, such as the one after a final line break, holds no cells.
			if(cols.Count == 0)
			{
				continue;
			}
	
			// Only the first row with this ID starts the block; a later repeat of the same ID is
			// treated as a continuation row.
			if(!foundTheStart && cols[0] == entityID)
			{
				foundTheStart = true;
				// Column 0 is the ID, so keys start at header index 1.
				for (int j = 1; j < headers.Count; j++)
				{
					newDataRow[headers[j]] = new List<string>();
				}
			}
			
			if(foundTheStart)
			{
				// The next non-empty ID ends the block; reaching the end of the file also ends it.
				if(cols[0] != string.Empty && cols[0] != entityID) // End of this entityID data.
				{
					return newDataRow;
				}
				
				for (int j = 1; j < headers.Count; j++)
				{
					// Each row is expected to have at least as many cells as the header, or the
					// index throws.
					newDataRow[headers[j]].Add(cols[j]);
				}
				
			}
		}
		
		if(foundTheStart)
		{
			return newDataRow;
		}
		else
		{
			Debug.Log("Couldn't find entityID " + entityID);
			return new Dictionary<string, List<string>>(); // Empty return
		}
	} 
	
	
	// THIS SPLITTING FUNCTION WORKS BASED ON RFC 4180 SPEC FROM http://tools.ietf.org/html/rfc4180
	private List<string> splitRow(string row)
	{
		// A cell is only emitted when a ',' or '\n' follows it, so text after the last separator
		// is not added as a column.
		bool readingQuote = false;
		string colString = string.Empty;
		List<string> cols = new List<string>();
		
		for (int i = 0; i < row.Length; i++)
		{
			if(row[i] == '"')
			{
				if(readingQuote)
				{
					// The row ends with the quote: like any last cell with no separator after it, it
					// is not added.
					if(i + 1 == row.Length)
					{
						break;
					}
					// Now there are two possibilities. There is a two in a row meaning it's escaped (and an actual quote in the string of data)
					else if(row[i+1] == '"')
					{
						i++; // Skip the next one too as it's the expected quote.
					}
					// There is a comma or a row break after the quote meaning end of the data.
					else if(row[i+1] == ',' || row[i+1] == '\n')
					{
						// Then this is an end of the data.
						readingQuote = false;
						// Moves onto the separator, which is then read below and emits the cell.
						i++; // Skip the next character, the comma we used to identify a finish.
					}
					else
					{
						Debug.Log("splitRow() got confused as it encountered a quote which wasn't followed by an expected character while inside a quote block on row: " + row + " it had so far parsed the following: " + cols);
						return new List<string>();
					}
						
					
				}
				else
				{
					// A quote is only allowed as the first character of a cell; otherwise the
					// whole row is rejected as an empty list.
					if(colString != string.Empty) // Should be no characters before starting a quote block
					{
						Debug.Log("splitRow() got confused as it encountered a quote when it wasn't expecting one while outside of a quote block on row: " + row + " it had so far parsed the following: " + cols);
						return new List<string>();
					}
					readingQuote = true;
					continue; // Don't add the starting quote to the string.
				}
			}
			
			if((row[i] == ',' && !readingQuote) || row[i] == '\n')
			{
				cols.Add(colString);
				colString = string.Empty; // Reset colString
			}
			else
			{
				colString += row[i];
			}
		}
		
		return cols;
	}
}
