/*
 * Turns a script's character stream into tokens for the parser. The constructor builds the keyword
 * table, and each GetTokWrapper call runs GetTok, which pulls characters through NextChar's
 * two-character window, skips whitespace and comments, and dispatches to readers for quoted
 * strings, decimal, hex and octal numbers, and identifiers. String and number text is handed to
 * State.AddConst and names to Parser.AddID, so tokens carry the returned index instead of text.
 * Errors go to State.Error with the running line count, which GetTok and the block-comment reader
 * increment on each newline they consume.
 */
using System;
using System.Collections;

namespace BrasaTor
{
        internal class Lexer
        {
                /// <summary>
                /// Starts at 1 in the constructor and is stamped onto every token by GetTokWrapper.
                /// </summary>
                protected int m_line;
                /// <summary>
                /// Receives constant text through AddConst and every error report.
                /// </summary>
                protected State m_S;
                /// <summary>
                /// Receives identifier names through AddID.
                /// </summary>
                protected Parser m_P;
                protected Inputter m_inputter;
        
                //2 character lookahead
                protected int m_char, m_char2;
        
                /// <summary>
                /// Filled once by InitKeywords and scanned linearly by ReadID, which compares
                /// hashes first and names second.
                /// </summary>
                protected ArrayList m_keywords;
        
                /// <summary>
                /// For each reserved token id, finds the matching entry in Token.TOKEN_NAMES and
                /// records its name, token and hash. An id with no matching name simply gets no
                /// keyword entry, and the inner break keeps only the first match for each id.
                /// </summary>
                private void InitKeywords()
                {
                        // Create a collection of keywords.
                        m_keywords = new ArrayList( Keyword.KEYWORD_TOKENS.Length );
        
                        for( int i = 0; i < Keyword.KEYWORD_TOKENS.Length; ++i )
                        {
                                for( int j = 0; j < Token.TOKEN_NAMES.Length; ++j )
                                {
                                        if( Token.TOKEN_NAMES[j].id == Keyword.KEYWORD_TOKENS[i] )
                                        {
                                                Keyword kw = new Keyword();
                                                kw.name = Token.TOKEN_NAMES[j].name;
                                                kw.tk = Keyword.KEYWORD_TOKENS[i];
                                                // Precomputed so ReadID can rule out most names with
                                                // an int comparison before comparing strings.
                                                kw.hash = Globals.Hash( kw.name );
                                                m_keywords.Add( kw );
                                                break;
                                        }
                                }
                        }
                }
        
                /// <summary>
                /// Shifts the window by one: m_char takes the old lookahead and m_char2 reads the
                /// next character. UNKNOWN in m_char2 marks the first call, which has to read two
                /// characters to fill both slots. Once ENDOFSCRIPT lands in m_char, m_char2 is
                /// pinned to ENDOFSCRIPT and the inputter is not read again. For input "ab": first
                /// call gives 'a','b'; second 'b',ENDOFSCRIPT; third ENDOFSCRIPT in both, and every
                /// later call repeats that.
                /// </summary>
                private void NextChar()
                {
                        if( m_char2 == Globals.UNKNOWN )
                        {
                                // start of the stream
                                m_char = m_inputter.ReadChar();
        
                                // An empty stream fills both slots with ENDOFSCRIPT on the very
                                // first call.
                                if( m_char == Globals.ENDOFSCRIPT )
                                {
                                        m_char2 = Globals.ENDOFSCRIPT;
                                        return;
                                }
        
                                // read in 2 initial chars
                                m_char2 = m_inputter.ReadChar();
                        }
                        else
                        {
                                m_char = m_char2;

                                if( m_char == Globals.ENDOFSCRIPT )
                                {
                                        m_char2 = Globals.ENDOFSCRIPT;
                                        return;
                                }

                                m_char2 = m_inputter.ReadChar();
                        }
                }
        
                private void EatSlashStarComment()
                {
                        while( true )
                        {
                                NextChar();
                                if( m_char == '*' && m_char2 == '/' )
                                {
                                        NextChar();
                                        break;
                                }
                                else if( m_char == '\n' ) 
                                {
                                        ++m_line;
                                }
                                else if( m_char == Globals.ENDOFSCRIPT )
                                {
                                        m_S.Error( m_line, "Reached end of script while parsing /* comment" );
                                }
                        }
                }
                
                /// <summary>
                /// Entered with m_char on the opening quote. Either ' or " may open a string, and
                /// only the same character closes it. It collects characters, turning backslash
                /// escapes into single characters, and returns the index from State.AddConst for
                /// the text without its quotes. On return m_char is the closing quote, so GetTok's
                /// next NextChar moves past it.
                /// </summary>
                private int ReadStrConst()
                {
                        string str = "";
                        // In 'say "hi"' the double quotes are ordinary characters, because only '
                        // ends this string.
                        char quotechar = (char)m_char;
        
                        while(true)
                        {
			        NextChar();
			        int c = m_char;
			        if( c == quotechar )
			        {
				        break;
			        }
			        else if( c == '\n' || c == '\r' )
			        {
				        m_S.Error( m_line, "Newline in constant" );
			        }
			        else if( c == '\\' )
			        {
                                        // Every recognised escape overwrites this; only the
                                        // unrecognised-escape path leaves the backslash, which is
                                        // then appended after the error.
                                        char scchar = '\\';
				        // Moves m_char onto the character after the backslash, which selects the
				        // case below.
				        NextChar();
				        switch( m_char )
				        {
					        case 'n':
						        scchar = '\n'; break;
					        case 'r':
						        scchar = '\r'; break;
					        case 't':
						        scchar = '\t'; break;
					        case 'v':
						        scchar = '\v'; break;
					        case 'a':
						        scchar = '\a'; break;
					        case 'b':
						        scchar = '\b'; break;
					        case 'f':
						        scchar = '\f'; break;
					        case '?':
						        scchar = '?' ; break;
					        case '\'':
						        scchar = '\''; break;
					        case '"':
						        scchar = '\"'; break; 
					        case '\\':
						        scchar = '\\'; break;
					        // Takes up to two characters from the lookahead while they are letters
					        // or digits, consuming each one, so m_char ends on the last character
					        // taken. "\x41" reads "41" and gives 65, 'A'. Because the test admits
					        // any letter, "\xg" reaches Int32.Parse, which throws FormatException
					        // on a non-hex character.
					        case 'x':
					        {
                                                        char[] hex = new char[3];
                                                        int k;
                                                        for( k = 0; k < 2; ++k )
                                                        {
							        if( Char.IsLetterOrDigit( (char)m_char2 ) == false )
							        {
								        break;
							        }	
                                                                hex[k] = (char)m_char2;
                                                                // eat it
                                                                NextChar();
                                                        }
                                                        hex[k] = '\0';
                                                        // No character was taken, as in "\x;", where ';' is
                                                        // not a letter or digit.
                                                        if( k == 0 )
                                                        {
                                                                m_S.Error( m_line, "'\\xdd' escape sequence requires at least one digit following it" );
                                                        }

                                                        scchar = (char)Int32.Parse( new String( hex ), System.Globalization.NumberStyles.HexNumber ); break;
                                                }
					        // m_char already holds the first digit; at most two more are taken
					        // while the lookahead is 0..7, and m_char ends on the last digit. k
					        // counts the digits: "\101" gives "101" in base 8, 65 'A'; in "\08"
					        // the '8' stops it after the '0', giving character 0 followed by a
					        // plain '8'.
					        case '0':
					        case '1':
					        case '2':
					        case '3':
					        case '4':
					        case '5':
					        case '6':
					        case '7':
					        {
                                                        // up to 3 octal digits
                                                        char[] oct = new char[4];
                                                        int k;
                                                        for( k = 0; k < 3; ++k )
                                                        {
                                                                oct[k] = (char)m_char;
                                                                if( k == 2 || m_char2 < '0' || m_char2 > '7' )
                                                                {
                                                                        ++k;
                                                                        break;
                                                                }
                                                                NextChar();
                                                        }
                                                        scchar = (char)Convert.ToInt32( new String( oct, 0, k ), 8 ); break;
                                                }
						// These letters share the default path and are reported like any other
						// unknown escape.
						case 's':
						case 'u': 
						case 'w':	
						default:
						        // m_char is an int here, so the message begins with the
						        // character's code, e.g. "113" for \q.
						        m_S.Error( m_line, m_char + ": Unrecognized escape sequence" );
                                                        break;
				        }

                                        // exceeded the bounds
                                        if( (int)scchar > 255 )
                                        {
                                                m_S.Error( m_line, scchar + ": Too big for one character" );
                                        }
                                        str += scchar;
			        }
			        else
			        {
                                        // By now m_char2 is pinned to ENDOFSCRIPT as well, so the
                                        // text appended to the message is -1.
                                        if( m_char == Globals.ENDOFSCRIPT )
                                        {
                                                m_S.Error( m_line, "Hit end-of-script while reading constant: " + m_char2 );
                                        }

			                str += (char)m_char;
			        }
		        }

                        return m_S.AddConst( str );
                }
        
                /// <summary>
                /// Entered with m_char on the first digit. It collects digits and at most one '.',
                /// and stops when the lookahead is neither a digit nor '.', leaving m_char on the
                /// last character taken. The text goes to AddConst unconverted: "3.14" stays
                /// "3.14", "5." stays "5.", and "09" stays "09". In "1.2.3" the second '.' is
                /// already in m_char when it ends the loop, so the constant is "1.2" and GetTok's
                /// next NextChar moves on to the '3'.
                /// </summary>
                private int ReadDecConst()
                {
                        string num = "";
                        bool seenfp = false; //floating point

                        while( true ) 
                        {
                                if( m_char == '.' )
                                {
                                        if( seenfp )
                                        {
                                                break;
                                        }
                                        seenfp = true;
                                }

                                num += (char)m_char;

                                // Peek at next char. If it is neither 0..9 nor '.' then break the loop
                                if( ( m_char2 < '0' || m_char2 > '9' ) && m_char2 != '.' )
                                        break;

                                NextChar();
			}

                        return m_S.AddConst( num );
                }
        
                /// <summary>
                /// Entered with m_char on the first character after "0x". It collects characters
                /// while the lookahead is a letter or digit, parses them as hex and stores the
                /// decimal text, so "0xff" becomes "255". Int32.Parse throws FormatException on
                /// non-hex letters, as in "0xfg"; eight digits with the top bit set come out
                /// negative, so "0xffffffff" becomes "-1", and more significant digits throw
                /// OverflowException.
                /// </summary>
                private int ReadHexConst()
                {
                        //performs a transform of 0xabc0 to its decimal equivalent
                        string num = "";
                        
                        while( true )
                        {
                                num += (char)m_char;
                                if( Char.IsLetterOrDigit( (char)m_char2 ) == false )
                                {
                                        break;
                                }
                                NextChar();
                        }
                        // transform
                        int rnum = Int32.Parse( num, System.Globalization.NumberStyles.HexNumber );
                        num = "" + rnum;
                        return m_S.AddConst( num );
                }
                
                /// <summary>
                /// GetTok has already consumed the leading '0', so m_char is the first octal digit.
                /// It collects while the lookahead is 0..7, converts from base 8 and stores the
                /// decimal text: "0755" becomes "493". An '8' or '9' ends it, so "078" gives "7"
                /// and the '8' starts the next token.
                /// </summary>
                private int ReadOctConst()
                {
                        //performs a transform of 0777 to its decimal equivalent
                        string num = "";

                        while( true )
                        {
                                num += (char)m_char;
                                if( m_char2 < '0' || m_char2 > '7' )
                                {
                                        break;
                                }
                                NextChar();
                        }
                        // transform
                        num = "" + Convert.ToInt32( num, 8 );
                        return m_S.AddConst( num );
                }
        
                /// <summary>
                /// Entered with m_char on a letter or underscore. It gathers letters, digits and
                /// underscores, lowercases the name, then looks for a keyword with the same hash
                /// and name. A keyword returns its own token; any other name is registered through
                /// Parser.AddID and returned as TK_ID carrying that index. Char.IsLetter also
                /// accepts non-ASCII letters.
                /// </summary>
                private Token ReadID()
                {
                        String str = "";
                        
                        while( true )
                        {
                                str += (char)m_char;

                                if( Char.IsLetter( (char)m_char2 ) == false && 
                                    Char.IsDigit( (char)m_char2 ) == false &&
                                    m_char2 != '_' )
                                {
                                        break;
                                }

                                NextChar();
			}
                        // Applied before both the keyword check and AddID, so "Count" and "COUNT"
                        // register as the same identifier.
                        str = str.ToLower();
                        
                        // Computed once here, so the loop compares strings only for a keyword
                        // whose hash is equal.
                        int hash = Globals.Hash( str );
                        // test if this is a keyword
                        for( int i = 0; i < m_keywords.Count; ++i )
                        {
                                Keyword kw = (Keyword)m_keywords[i];

                                if( kw.hash == hash && 
                                    String.Compare( kw.name, str ) == 0 )
                                {
                                        return new Token( kw.tk );
                                }
                        }
                        // not a keyword
                        return new Token( TOKENS.TK_ID, m_P.AddID( str ) );
                }
        
                /// <summary>
                /// Loops until it has a token. Each pass advances one character; skipped input
                /// (whitespace, newlines, comments, illegal characters) uses break, which leaves
                /// only the switch, so the for loop reads on. Two-character operators are found by
                /// peeking at m_char2 and consuming it with NextChar, so every return leaves m_char
                /// on the last character of the token.
                /// </summary>
                private Token GetTok()
                {                                        
                        for ( ; ; )
                        {
                                NextChar();
                                int c = m_char;
                                switch( c )
                                {
                                        // NextChar stays pinned at the end, so every later call
                                        // also returns TK_EOS.
                                        case Globals.ENDOFSCRIPT: 
                                                return new Token( TOKENS.TK_EOS );
                                    
                                        // whitespace, skip char
                                        case '\t':
                                        case '\r':
                                        case ' ': 
                                                // Leaves the switch only; the for loop then reads
                                                // the next character.
                                                break;
                                    
                                        // line incrementor
                                        case '\n': ++m_line;
                                                break;

                                        // hash comment; parse to end of line
                                        case '#':
                                                // Stops with the newline still in m_char2, so the
                                                // next pass handles it in the '\n' case and the line
                                                // is counted.
                                                while( true ) 
                                                {
                                                        if( m_char2 == '\n' )
                                                        {
                                                                break;
                                                        }
                                                        else if( m_char2 == Globals.ENDOFSCRIPT ) 
                                                        {
                                                                break;
                                                        }
                                                        NextChar();
                                                }
                                                break;

                                        case '~': 
                                        case '{': 
                                        case '}': 
                                        case '(': 
                                        case ')': 
                                        case ',': 
                                        case ':': 
                                        case ';': 
                                        case '?': 
                                                // Single-character tokens use the character code
                                                // itself as the token id.
                                                return new Token( c );
                                    
                                        //these could be doubles
                                        case '+': 
                                                if( m_char2 == '=' ) 
                                                {
                                                        NextChar();
                                                        return new Token( TOKENS.TK_ADDEQUAL );
                                                }
                                                if( m_char2 == '+' ) 
                                                {
                                                        NextChar(); 
                                                        return new Token( TOKENS.TK_INC );
                                                }
                                                return new Token( c );

                                        case '-': 
                                                if( m_char2 == '=' ) 
                                                {
                                                        NextChar();
                                                        return new Token( TOKENS.TK_SUBEQUAL );
                                                }
                                                if( m_char2 == '-' ) 
                                                {
                                                        NextChar();
                                                        return new Token( TOKENS.TK_DEC );
                                                }
                                                return new Token( c );

                                        case '*': 
                                                if( m_char2 == '=' ) 
                                                {
                                                        NextChar();
                                                        return new Token( TOKENS.TK_MULEQUAL );
                                                }
                                                return new Token( c );

                                        // "/=" is tested first, then the two comment forms; a lone
                                        // '/' is the divide token.
                                        case '/':
                                                if( m_char2 == '=' ) 
                                                {
                                                        NextChar();
                                                        return new Token( TOKENS.TK_DIVEQUAL );	
                                                }

                                                // double slash comment; parse to end of line
                                                if( m_char2 == '/' )
                                                {
                                                        // Puts m_char on the second '/'; the loop then stops
                                                        // before the newline, as in the '#' case.
                                                        NextChar();
                                                        while( true ) 
                                                        {
                                                                if( m_char2 == '\n' )
                                                                {
                                                                        break;
                                                                }
							        else if( m_char2 == Globals.ENDOFSCRIPT ) 
                                                                {
                                                                        break;
                                                                }
                                                                NextChar();
                                                        }
                                                        break;
                                                }

                                                if( m_char2 == '*' ) 
                                                {
                                                        // Puts m_char on the '*', where EatSlashStarComment
                                                        // expects to start.
                                                        NextChar(); EatSlashStarComment();
                                                        break;
                                                }

                                                return new Token( c ); //divide

                                        case '%': 
                                                if( m_char2 == '=' ) 
                                                {
                                                        NextChar();
                                                        return new Token( TOKENS.TK_MODEQUAL );
                                                }
                                                return new Token( c ); //modulus

                                        // A lone '.' is returned as its own token; a digit after
                                        // it is not treated as part of a number here, so ".5"
                                        // lexes as '.' and then 5.
                                        case '.': 
                                                if( m_char2 == '=' ) 
                                                {
                                                        NextChar();
                                                        return new Token( TOKENS.TK_CATEQUAL );
                                                }
							
                                                return new Token( c );

                                        // Tested longest first: "<<=" consumes two lookahead
                                        // characters through two NextChar calls, then "<<", then
                                        // "<=", otherwise '<'.
                                        case '<': 
                                                if( m_char2 == '<' ) 
                                                {
                                                        NextChar();
                                                        if( m_char2 == '=' ) 
                                                        {
                                                                NextChar();
                                                                return new Token( TOKENS.TK_SHLEQUAL );
                                                        }
                                                        return new Token( TOKENS.TK_SHL );
                                                }
                                                if( m_char2 == '=' ) 
                                                {
                                                        NextChar();
                                                        return new Token( TOKENS.TK_LEEQUAL );
                                                }
                                                return new Token( c );

                                        // Mirrors the '<' case: ">>=", then ">>", then ">=",
                                        // otherwise '>'.
                                        case '>': 
                                                if( m_char2 == '>' ) 
                                                {
                                                        NextChar();
                                                        if( m_char2 == '=' ) 
                                                        {
                                                                NextChar();
                                                                return new Token( TOKENS.TK_SHREQUAL );
                                                        }
                                                        return new Token( TOKENS.TK_SHR );
                                                }
                                                if( m_char2 == '=' ) 
                                                {
                                                        NextChar();
                                                        return new Token( TOKENS.TK_GREQUAL );
                                                }
                                                return new Token( c );

                                        case '&': 
                                                if( m_char2 == '=' ) 
                                                {
                                                        NextChar();
                                                        return new Token( TOKENS.TK_BANDEQUAL );
                                                }
                                                if( m_char2 == '&' )
                                                {
                                                        NextChar();
                                                        return new Token( TOKENS.TK_LAND );
                                                }
                                                return new Token( c );

                                        case '|': 
                                                if( m_char2 == '=' ) 
                                                {
                                                        NextChar();
                                                        return new Token( TOKENS.TK_BOREQUAL );
                                                }
                                                if( m_char2 == '|' ) 
                                                {
                                                        NextChar();
                                                        return new Token( TOKENS.TK_LOR );
                                                }
                                                return new Token( c );

                                        case '^': 
                                                if( m_char2 == '=' ) 
                                                {
                                                        NextChar();
                                                        return new Token( TOKENS.TK_BXOREQUAL );
                                                }
                                                return new Token( c );
                                    
                                        case '!': 
                                                if( m_char2 == '=' ) 
                                                {
                                                        NextChar();
                                                        return new Token( TOKENS.TK_NOTEQUAL );
                                                }
                                                return new Token( c );

                                        case '=': 
                                                if( m_char2 == '=' ) 
                                                {
                                                        NextChar();
                                                        return new Token( TOKENS.TK_EQUAL );
                                                }
                                                return new Token( c );

                                        case '"':
                                        case '\'':
                                                // ReadStrConst takes the quote character from m_char
                                                // and returns the constant's index.
                                                return new Token( TOKENS.TK_CONST, ReadStrConst() );

                                        case '0': //hex,octal
                                        {       
                                                // Only a lowercase x starts hex: "0X1F" goes to
                                                // ReadDecConst as "0", and "X1F" then lexes as the
                                                // identifier "x1f".
                                                if( m_char2 == 'x' ) 
                                                {
                                                        // The two calls move m_char past the 'x' onto the
                                                        // first hex character, where ReadHexConst starts.
                                                        NextChar(); /* Eat the 'x' */
                                                        NextChar();
                                                        return new Token( TOKENS.TK_CONST, ReadHexConst() );
                                                }

                                                // A '0' followed by 8 or 9 is not octal and falls
                                                // through to the decimal reader, e.g. "09".
                                                if( m_char2 >= '0' && m_char2 <= '7' )
                                                {
                                                        NextChar();
                                                        return new Token( TOKENS.TK_CONST, ReadOctConst() );
                                                }
                                                return new Token( TOKENS.TK_CONST, ReadDecConst() );
                                        }
                                        case '1':
                                        case '2':
                                        case '3':
                                        case '4':
                                        case '5':
                                        case '6':
                                        case '7':
                                        case '8': 
                                        case '9': 
                                        {       
                                                return new Token( TOKENS.TK_CONST, ReadDecConst() );
                                        }

                                        default:
                                                // Any other character that can start a name goes to
                                                // ReadID; everything else is reported and the loop
                                                // reads on.
                                                if( Char.IsLetter( (char)c ) || c == '_' )
                                                {
                                                        return ReadID();
                                                }
                                                else
                                                {
                                                        // c is an int, so the message shows the character's
                                                        // code, e.g. "Illegal character: 64" for '@'.
                                                        m_S.Error( m_line, "Illegal character: " + c );
                                                }
                                                break;
                                }
                        }
                }

                /// <summary>
                /// Both window slots start as UNKNOWN so the first NextChar reads two characters,
                /// and the keyword table is built before any token is read.
                /// </summary>
                public Lexer( State S, Parser P, Inputter inputter )
                {
                        m_S = S;
                        m_P = P;
                        m_line = 1;
                        m_char = Globals.UNKNOWN;
                        m_char2 = Globals.UNKNOWN;
		
                        m_inputter = inputter;

                        InitKeywords();
                }
        
                /// <summary>
                /// m_line is read after GetTok returns, so it already includes any newlines skipped
                /// in whitespace or comments before the token.
                /// </summary>
                public Token GetTokWrapper()
                {
                        Token tok = new Token( GetTok() );
                        tok.line = m_line;
                        return tok;
                }
	} // Lexer class
}
