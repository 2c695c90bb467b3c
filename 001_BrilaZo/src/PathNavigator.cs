using System;
using System.Text; 

/// <summary>
/// Specifies file path object.
/// </summary>
public class PathNavigator
{
    #region Public Methods

    internal PathNavigator(string path)
    {
        SetPath( path );
    }

    /// <summary>
    /// Gets token delimiter characters.
    /// </summary>
    public char[] GetSeparators()
    {
        return delimiterChars;
    }

    /// <summary>
    /// Sets token delimiter characters.
    /// </summary>
    public void SetSeparators(char[] value)
    {
        delimiterChars = value;
    }

    /// <summary>
    /// Gets the root part of the path.
    /// </summary>
    public string GetFirstSegment()
    {
        if(tokens.Length > 0)
        {
            return tokens[0];
        }
        throw new InvalidOperationException("No path set");
    }

    /// <summary>
    /// Gets the currently selected part of the path.
    /// </summary>
    public string GetCurrentSegment()
    {
        if((currentPathElement != -1) && (currentPathElement < tokens.Length))
        {
            return tokens[currentPathElement];
        }
        throw new InvalidOperationException("No path set");
    }

    /// <summary>
    /// Gets the leaf part of the path.
    /// </summary>
    public string GetLastSegment()
    {
        if(tokens.Length > 0)
        {
            return tokens[tokens.Length - 1];
        }
        throw new InvalidOperationException("No path set");
    }

    /// <summary>
    /// Gets the number of parts of the path.
    /// </summary>
    public uint GetSegmentCount()
    {
        if(tokens == null)
        {
            return 0;
        }
        else
        {
            return (uint)tokens.Length;
        }
    }

    /// <summary>
    /// Gets whether the current path element is invalid.
    /// </summary>
    public bool IsOutOfRange()
    {
        return (currentPathElement == -1) || (tokens == null) || !(currentPathElement < tokens.Length);
    }

    /// <summary>
    /// Sets the path.
    /// </summary>
    public void SetPath(string path)
    {
        string newpath = path.TrimStart(delimiterChars);            
        string[] tempTokens = newpath.Split(delimiterChars);
        if (tempTokens.Length > 0)
        {
            tokens = tempTokens;
            currentPathElement = (tokens.Length > 0) ? 0 : -1;
        } 
        else
        {
            currentPathElement = -1;
        }
    }

    /// <summary>
    /// Selects the first part of the set path.
    /// </summary>
    public void MoveToFirst()
    {
        if (tokens.Length > 0)
        {
            currentPathElement = 0;
        }
		else throw new InvalidOperationException("No path set");
    }

    /// <summary>
    /// Steps to the previous part of the set path.
    /// </summary>
    public void MovePrevious()
    {
        if (currentPathElement > 0)
        {
            currentPathElement--;
        } 
		else throw new InvalidOperationException("No path set");
    }

    /// <summary>
    /// Steps to the next part of the set path.
    /// </summary>
    public void MoveNext()
    {
        if (currentPathElement < tokens.Length)
        {
            currentPathElement++;
        } 
		else throw new InvalidOperationException("No path set");
    }

    /// <summary>
    /// Selects the last part of the set path.
    /// </summary>
    public void MoveToLast()
    {
        if (tokens != null && tokens.Length > 0)
        {
            currentPathElement = tokens.Length - 1;
        } 
		else throw new InvalidOperationException("No path set");
    }

    /// <summary>
    /// Gets the complete representation of the current 
    /// state of the path object.
    /// </summary>
    public string BuildPath()
    {
        if (tokens == null || tokens.Length == 0 || currentPathElement == -1)
        {
            return String.Empty;                            
        }

        string delim = (delimiterChars.Length > 0) ? delimiterChars[0].ToString() : "/";

        StringBuilder currentPathLocation = new StringBuilder(delim);

        for (int i = 0; i < currentPathElement; i++)
        {
            currentPathLocation.Append(tokens[i]);
            if (currentPathElement > i + 1)
            {
                currentPathLocation.Append(delim);
            }
        }

        return currentPathLocation.ToString();
    }

    #endregion Public Methods

    #region Private Members

    private string[]			tokens = null;                  // string path elements
    private int					currentPathElement = -1;        // Invalid by default
    private char[]				delimiterChars = new char[] {'/', '.', '\\'};                    // split on "/", "." and "\"

    #endregion Private Members
}
