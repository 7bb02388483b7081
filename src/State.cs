/*
 * Holds a compiled script and runs it as a stack machine. Create hands the inputter to a Parser
 * built over this State, and AddConst, AddVar, RegLabel, SetLabel and AddPrilaRoScriptFunc build
 * the constant table, variables, labels and function table; host functions come in through
 * AddFunc. Step then executes opcodes from m_currcode, moving Value objects on m_stack, keeping
 * return addresses in m_callstack and one variable page per active script call in m_pages. Runtime
 * errors and OP_DONE park m_currcode on the last opcode, which Done checks; Rewind and CallFunc
 * reset the run state.
 */
using System;

namespace BrasaTor
{
	public class State
	{
		// Constants
	     public const int MAX_VARS		= 0x7FFFFFFF;
	     public const uint SIGN_BIT		= 0x80000000;
	     public const int NULL_CONST_ID	= 0;
	     public const int ZERO_CONST_ID	= 1;
	     public const int ONE_CONST_ID 	= 2;
	     /// <summary>
	     /// Passed to the wait function: WAIT_QUERY from Step asks whether the wait is over,
	     /// WAIT_TERM from TermWaitFunc tells it the wait is being dropped.
	     /// </summary>
	     public const int WAIT_QUERY 	= 0;
	     public const int WAIT_TERM 	= 1;

	    public static PrilaRoVector VarPage;

	    // Member vars
	    public Outputter m_outputter;
	    public object m_user;
		     
	    public PrilaRoVector m_funcs;
	    public PrilaRoStack m_callstack;

	    // code, variables, stack, wait func
	    public PrilaRoVector m_consts;
		public PrilaRoVector m_opcodes;
	    public uint m_currcode;
	    public PrilaRoVector m_vars;
		public PrilaRoStack m_stack;
	    /// <summary>
	    /// Maps a label id from RegLabel to an opcode index set by SetLabel; jumps and script calls
	    /// read their targets here.
	    /// </summary>
	    public PrilaRoVector m_labels;
		/// <summary>
		/// One variable page per active script call; OP_GETVAR and OP_SETVAR with SIGN_BIT set use
		/// the top page.
		/// </summary>
		public PrilaRoStack m_pages;
		public WAITFUNC m_waitfunc;
	    public object m_waituser;

	    // holds the last error string
	    public string m_err;
		
		public State()
		{
			m_outputter = null;
			m_user = null;
	        m_waitfunc = null;
	        m_waituser = null;
			// setup vars
			m_funcs = new PrilaRoVector();
			m_callstack = new PrilaRoStack();
			m_consts = new PrilaRoVector();
			m_opcodes = new PrilaRoVector();
			m_vars = new PrilaRoVector();
			m_stack = new PrilaRoStack();
			m_labels = new PrilaRoVector();
			m_pages = new PrilaRoStack();

			// default constants
			AddConst("");
			AddConst("0");
			AddConst("1");
		}


		// general interface
		public int Create(Inputter inputter, Outputter outputter, Object user)
		{
			// check to make sure we have inputters and outputters
			if (inputter == null || outputter == null) return 0;

			// store my specific files, errors and user stuff
			m_outputter = outputter;
			m_user = user;
			
			// An exception raised while the parser runs, such as the one Error throws, is written
			// to the outputter and makes Create return 0; on success the code pointer is reset to
			// the first opcode and 1 is returned.
			try
			{
				// create our compiler
				Parser p = new Parser(this, inputter);

				// start the compiler...
				p.Start();
			} 
			catch (System.Exception e)
			{
				Output(e.ToString());
				return 0;
			}
			
			// rewind to the beginning of the script
			m_currcode = 0;
			return 1;
		}
	    
	    /// <summary>
	    /// Returns 0 when the table is full, func is null, lparams is negative or limittype is out
	    /// of range, and 1 otherwise. The name is lowercased, which CallFunc's lowercased lookup
	    /// matches.
	    /// </summary>
	    public int AddFunc(string name, Function.FUNC func, int lparams, PARAM_LIMIT limittype, Object user)
		{
			if (m_funcs.Size() >= Function.MAX_FUNCS)
				return 0;
				
			if (func == null ||
				lparams < 0 ||
				limittype < PARAM_LIMIT.PARAMS_MIN ||
				limittype > PARAM_LIMIT.PARAMS_EXACT)
				return 0;

			Function newfunc = new Function();
			newfunc.name = name.ToLower();
			newfunc.type = (int)FUNC_TYPE.FUNC_C;
			newfunc.lparams = lparams;
			newfunc.limittype = limittype;
			newfunc.address = func;
			newfunc.calllabel = 0;
			newfunc.user = user;
			newfunc.baked = true;

			m_funcs.PushBack(newfunc);
			
			return 1;
		}
	    
	    /// <summary>
	    /// Runs up to steps opcodes. Returns 1 when the budget runs out, 2 when a pending wait
	    /// function says it is not finished, and 0 on OP_DONE, a runtime error or running past the
	    /// code. The budget is decremented before the wait check, so a step spent waiting still
	    /// counts.
	    /// </summary>
	    public int Step(int steps)
		{
			while(steps-- > 0)
			{
				if (m_waitfunc != null)
				{
					// A nonzero answer ends the wait and this same step goes on to execute; zero
					// leaves the wait in place and returns 2 without running anything.
					if (m_waitfunc (this, m_waituser, WAIT_QUERY) != 0)
					{
						m_waitfunc = null;
						m_waituser = null;
					}
					else
					{
						return 2;
					}
				}
		    
				if (m_currcode >= m_opcodes.Size())
				{
					RuntimeError (0, "Reached end of VM code without hitting OP_DONE");
					return 0;
				}
		    
				// get the code we're executing
				Opcode op = (Opcode)m_opcodes[(int)m_currcode];
			
			    float sa, sb;

				// Binary operators pop the right operand and overwrite the left one beneath it
				// with the result; e.g. with 7 then 2 pushed, OP_SUB leaves 5.
				switch (op.code)
				{
					case (int)OPCODES.OP_POP:
						m_stack.Pop();
						m_currcode++;
						break;
					case (int)OPCODES.OP_PUSH:
						m_stack.Push(m_consts[op.val]);
						m_currcode++;
						break;
					case (int)OPCODES.OP_DUP:
						m_stack.Push (m_stack.Top());
						m_currcode++;
						break;
					case (int)OPCODES.OP_NOT:
						sa = ((Value)m_stack.Top()).GetNum();
						// Yields 1 for a zero operand and 0 for anything else, e.g. 3 gives 0.
						m_stack.Top(new Value((sa != 0) ? 0.0f : 1.0f));
						m_currcode++;
						break;
					case (int)OPCODES.OP_POS:
						sa = ((Value)m_stack.Top()).GetNum();
						// Takes the absolute value, so -4 becomes 4.
						m_stack.Top(new Value(Math.Abs(sa)));
						m_currcode++;
						break;
					case (int)OPCODES.OP_NEG:
						sa = ((Value)m_stack.Top()).GetNum();
						m_stack.Top(new Value(-sa));
						m_currcode++;
						break;
					case (int)OPCODES.OP_COMP:
						sa = ((Value)m_stack.Top()).GetNum();
						// The float is truncated to int, complemented and converted back, e.g. 5
						// becomes -6 and 2.7 becomes -3.
						m_stack.Top(new Value((float )~((int)sa)));
						m_currcode++;
						break;
					case (int)OPCODES.OP_INC:
						sa = ((Value)m_stack.Top()).GetNum();
						m_stack.Top(new Value(sa + 1.0f));
						m_currcode++;
						break;
					case (int)OPCODES.OP_DEC:
						sa = ((Value)m_stack.Top()).GetNum();
						m_stack.Top(new Value(sa - 1.0f));
						m_currcode++;
						break;
					case (int)OPCODES.OP_ADD:
						sb = ((Value)m_stack.Top()).GetNum();
						m_stack.Pop();
						sa = ((Value)m_stack.Top()).GetNum();
						m_stack.Top(new Value(sa + sb));
						m_currcode++;
						break;
					case (int)OPCODES.OP_SUB:
						sb = ((Value)m_stack.Top()).GetNum();
						m_stack.Pop();
						sa = ((Value)m_stack.Top()).GetNum();
						m_stack.Top(new Value(sa - sb));
						m_currcode++;
						break;
					case (int)OPCODES.OP_MUL:
						sb = ((Value)m_stack.Top()).GetNum();
						m_stack.Pop();
						sa = ((Value)m_stack.Top()).GetNum();
						m_stack.Top(new Value(sa * sb));
						m_currcode++;
						break;
					case (int)OPCODES.OP_SHL:
						sb = ((Value)m_stack.Top()).GetNum();
						m_stack.Pop();
						sa = ((Value)m_stack.Top()).GetNum();
						// Both operands are truncated to int first, e.g. 3 << 2 gives 12 and 2.9
						// << 1 gives 4.
						m_stack.Top(new Value((float)((int)sa << (int)sb)));
						m_currcode++;
						break;
					case (int)OPCODES.OP_SHR:
						sb = ((Value)m_stack.Top()).GetNum();
						m_stack.Pop();
						sa = ((Value)m_stack.Top()).GetNum();
						m_stack.Top(new Value((float)((int)sa >> (int)sb)));
						m_currcode++;
						break;
					case (int)OPCODES.OP_CAT:
						string sc;
						string sd = ((Value)m_stack.Top()).GetStr();
						m_stack.Pop();
						sc = ((Value)m_stack.Top()).GetStr();
						// Works on the string forms, so 1 and 2 join to "12".
						m_stack.Top(new Value(sc + sd));
						m_currcode++;
						break;
					case (int)OPCODES.OP_AND:
						sb = ((Value)m_stack.Top()).GetNum();
						m_stack.Pop();
						sa = ((Value)m_stack.Top()).GetNum();
						m_stack.Top(new Value((float)((int)sa & (int)sb)));
						m_currcode++;
						break;
					case (int)OPCODES.OP_OR:
						sb = ((Value)m_stack.Top()).GetNum();
						m_stack.Pop();
						sa = ((Value)m_stack.Top()).GetNum();
						m_stack.Top(new Value((float)((int)sa | (int)sb)));
						m_currcode++;
						break;
					case (int)OPCODES.OP_XOR:
						sb = ((Value)m_stack.Top()).GetNum();
						m_stack.Pop();
						sa = ((Value)m_stack.Top()).GetNum();
						m_stack.Top(new Value((float)((int)sa ^ (int)sb)));
						m_currcode++;
						break;
					case (int)OPCODES.OP_LAND:
						sb = ((Value)m_stack.Top()).GetNum();
						m_stack.Pop();
						sa = ((Value)m_stack.Top()).GetNum();
						// Results are 1 or 0, and both operands are already on the stack, so
						// nothing is short-circuited at this level.
						m_stack.Top(new Value((float)((sa != 0.0f && sb != 0.0f) ? 1 : 0)));
						m_currcode++;
						break;
					case (int)OPCODES.OP_LOR:
						sb = ((Value)m_stack.Top()).GetNum();
						m_stack.Pop();
						sa = ((Value)m_stack.Top()).GetNum();
						m_stack.Top(new Value((float)((sa == 0.0f && sb == 0.0f) ? 0 : 1)));
						m_currcode++;
						break;
					case (int)OPCODES.OP_LT:
						sb = ((Value)m_stack.Top()).GetNum();
						m_stack.Pop();
						sa = ((Value)m_stack.Top()).GetNum();
						m_stack.Top(new Value((float)(sa < sb? 1 : 0)));
						m_currcode++;
						break;
					case (int)OPCODES.OP_GT:
						sb = ((Value)m_stack.Top()).GetNum();
						m_stack.Pop();
						sa = ((Value)m_stack.Top()).GetNum();
						m_stack.Top(new Value((float)(sa > sb? 1 : 0)));
						m_currcode++;
						break;
					case (int)OPCODES.OP_LE:
						sb = ((Value)m_stack.Top()).GetNum();
						m_stack.Pop();
						sa = ((Value)m_stack.Top()).GetNum();
						m_stack.Top(new Value((float)(sa <= sb? 1 : 0)));
						m_currcode++;
						break;
					case (int)OPCODES.OP_GE:
						sb = ((Value)m_stack.Top()).GetNum();
						m_stack.Pop();
						sa = ((Value)m_stack.Top()).GetNum();
						m_stack.Top(new Value((float)(sa >= sb? 1 : 0)));
						m_currcode++;
						break;
					case (int)OPCODES.OP_EQUAL:
						Value fasta;
						Value fastbv = (Value) m_stack.Top();
						m_stack.Pop();
						fasta = (Value) m_stack.Top();
						// Goes through Value.IsEqual, which compares numerically when both sides
						// look numeric and by characters otherwise, so "1.0" equals "1" but "a"
						// does not equal "A".
						m_stack.Top(new Value((float)(fasta.IsEqual(fastbv) ? 1 : 0)));
						m_currcode++;
						break;
					case (int)OPCODES.OP_NE:
						Value fasta2;
						Value fastbv2 = (Value) m_stack.Top();
						m_stack.Pop();
						fasta2 = (Value) m_stack.Top();
						m_stack.Top(new Value((float)(fasta2.IsEqual(fastbv2) ? 0 : 1)));
						m_currcode++;
						break;
					case (int)OPCODES.OP_DIV:
						sb = ((Value)m_stack.Top()).GetNum();
						m_stack.Pop();
						sa = ((Value)m_stack.Top()).GetNum();
						// Only an exact 0 divisor is rejected; the error parks the code pointer at
						// the end and Step returns 0.
						if (sb == 0.0f)
						{
							RuntimeError (op.line, "Divide by zero");
							return 0;
						}
						m_stack.Top(new Value(sa / sb));
						m_currcode++;
						break;
					case (int)OPCODES.OP_MOD:
						sb = ((Value)m_stack.Top()).GetNum();
						m_stack.Pop();
						sa = ((Value)m_stack.Top()).GetNum();
						// The divisor is tested after truncation, so 0.5 counts as zero; otherwise
						// both sides are truncated, e.g. 7.9 % 2 gives 1.
						if ((int)sb == 0)
						{
							RuntimeError (op.line, "Modulus divide by zero");
							return 0;
						}
						m_stack.Top(new Value((float)((int)sa % (int)sb)));
						m_currcode++;
						break;
					case (int)OPCODES.OP_CALL:
				    
						// op.val packs two fields: the low word is used as the index into m_funcs
						// and the high word as the argument count. InternalCall moves m_currcode
						// itself, so there is no increment here.
						int calllabel = (int)Function.LowWord((uint)op.val);
						int calllparams = (int)Function.HighWord((uint)op.val);

						if (InternalCall (op.line, calllabel, calllparams) <= 0)
							return 0;
						break;
					case (int)OPCODES.OP_RETURN:
				    
						// make sure we have a place to go back to...
						if (m_callstack.Empty())
						{
							RuntimeError (op.line, "Callstack is empty!");
							return 0;
						}
				    
						// get the return address
						m_currcode = (uint)m_callstack.Top();
						m_callstack.Pop();
				    
						// pop the pages (variables in a function) off the stack
						m_pages.Pop();
						break;
					case (int)OPCODES.OP_GETVAR:
				    
						// A set SIGN_BIT marks a variable of the current script call, read from
						// slot op.val & MAX_VARS of the top page, e.g. 0x80000003 reads slot 3;
						// otherwise op.val indexes the global m_vars.
						if ((op.val & SIGN_BIT) > 0)
						{
							m_stack.Push(((PrilaRoVector)m_pages.Top())[op.val & MAX_VARS]);
						}
						else
						{
							m_stack.Push (m_vars[op.val]);
						}
						m_currcode++;
                        break;
					case (int)OPCODES.OP_SETVAR:
                      
						if ((op.val & SIGN_BIT) > 0)
						{
							PrilaRoVector vp = (PrilaRoVector)m_pages.Top();
							// The value is stored without popping it, so it stays on the stack for
							// whatever follows.
							vp[op.val & MAX_VARS] = m_stack.Top();
                        
						}
						else
						{
							m_vars[op.val] = m_stack.Top();
						}
						m_currcode++;
						break;
					case (int)OPCODES.OP_JMP:
						
						// op.val is a label id; the opcode index comes from m_labels, which
						// SetLabel must have filled.
						m_currcode = (uint)((int)m_labels[op.val]);
						break;
					case (int)OPCODES.OP_JT:
                      
						// The condition is popped whether or not the jump is taken; any nonzero
						// value counts as true.
						sa = ((Value)m_stack.Top()).GetNum();
						m_stack.Pop();
                      
						if (sa != 0.0f)
							m_currcode = (uint)((int)m_labels[op.val]);
						else
							m_currcode++;

						break;
					case (int)OPCODES.OP_JF:

						sa = ((Value)m_stack.Top()).GetNum();
						m_stack.Pop();

						if (sa == 0.0f)
							m_currcode = (uint)((int)m_labels[op.val]);
						else
							m_currcode++;

						break;
					case (int)OPCODES.OP_DONE:
                      
						// Parks m_currcode on the last opcode, which makes Done return true, and
						// ends this Step call with 0.
						MoveToEnd();
						return 0;
					default:
						RuntimeError (op.line, "Unrecognized opcode");
						return 0;

					case (int)OPCODES.OP_NOOP:
				      m_currcode++;
				      break;
				}// end switch
			}// end while

			return 1;
	    }


	    /// <summary>
	    /// Returns 0 when no outputter is set, otherwise whatever the outputter's Write returns.
	    /// </summary>
	    public int Output(string s)
		{
			if (m_outputter == null)
				return 0;

			return m_outputter.Write(s);
		}
	    
	    public int Push(Value val)
		{
			m_stack.Push(val);
			return m_stack.Size();
		}
	    
	    public Value Pop()
		{
			if (m_stack.Empty())
			{
				// An empty stack yields a new empty-string Value rather than an exception.
				return new Value("");
			}
	    
			// get the top value off
			Value v = (Value)m_stack.Top();
	    
			// remove it from the stack
			m_stack.Pop();
	    
			return v;
		}


	    // User Val
	    public object GetUserVal()
		{
			return m_user;
		}
	    public void SetUserVal (Object user)
		{
			m_user = user;
		}

		// Outputter
	    public Outputter GetOutputter()
		{
			return m_outputter;
		}
	    public int SetOutputter (Outputter outputter)
		{
			// A null outputter is refused with 0 and the current one is kept.
			if (outputter == null)
				return 0;

			m_outputter = outputter;
			return 1;
		}
	    public void Rewind()
		{
			InternalRewind(0);
		}

	    // wait functions
	    public int SetWaitFunc(WAITFUNC func, Object user)
		{
			// Only one wait can be pending; a second request is refused with 0 and the first stays
			// in place.
			if (m_waitfunc != null)
				return 0;
	    
			m_waitfunc = func;
			m_waituser = user;
	    
			return 1;
		}
	    
	    /// <summary>
	    /// Resets the run keeping the top lparams stack values as arguments, then places the code
	    /// pointer two before the end, so a script function's return address, one past that, is the
	    /// last opcode and a host function's increment lands there too. Returns InternalCall's
	    /// result, or 0 when no stored name equals the lowercased name.
	    /// </summary>
	    public int CallFunc (string name, int lparams)
		{
			// find the function by that name
			for (int i = 0; i < m_funcs.Size(); i++)
			{
				if (String.Compare(((Function)m_funcs[i]).name, name.ToLower()) == 0)
				{
					InternalRewind (lparams);
					m_currcode = (uint)(m_opcodes.Size()-2);
					return InternalCall (0, i, lparams);
				}
			} // end searching through functions
	    
			return 0;
		}

	    public bool Done()
		{
			// True when the code pointer sits on the last opcode, where OP_DONE, runtime errors
			// and MoveToEnd leave it.
			return (m_currcode == m_opcodes.Size()-1);
		}



		/// <summary>
		/// Keeps up to top values from the top of the stack, ends any pending wait with WAIT_TERM,
		/// resets the code pointer to 0 and clears the stack, call stack and pages, then rebuilds
		/// m_stack from the kept values. With top 0 the stack ends up empty.
		/// </summary>
		public void InternalRewind(int top)
		{
			// Move the popped values to the tmp stack
			PrilaRoStack tmpstack = new PrilaRoStack();

			while (top-- > 0 && m_stack.Size() > 0)
			{
				tmpstack.Push (m_stack.Top());
				m_stack.Pop();
			}

			// if we have a wait function... terminate it
			TermWaitFunc();

			// restore the code and clear it all out
			m_currcode = 0;

			m_stack.Clear();
			m_callstack.Clear();
			m_pages.Clear();

			// restore our saved stuff?
			m_stack = new PrilaRoStack (tmpstack);
		}

	    public void RuntimeError(int line, string format)
		{
			// Parking the code pointer first makes Done report true; the message goes out through
			// Output as "Runtime Error, line N: message" and nothing is thrown.
			MoveToEnd();
		    
			string error;
			error = "Runtime Error, line " + line + ": " + format;
			Output(error);	
		}

	    public void Error(int line, string format)
		{
			// Unlike RuntimeError this prints to the console and throws; raised while Create's
			// parser runs, the exception is caught there and reported through the outputter.
			System.Exception exception = new System.Exception("Fatal error");
			Console.WriteLine(line + ": " + format);
			throw exception;
	    }

		public void SetLabel (int label, int target)
		{
			// label must be an id from RegLabel; target is an opcode index.
			m_labels[label] = target;
		}

		/// <summary>
		/// The string, number and numericality are computed once here; the returned index in
		/// m_consts is what OP_PUSH takes as op.val.
		/// </summary>
		public int AddConst (string const_buf)
		{
			// add the constant
			Value newconst = new Value(const_buf);
  
			// calculate all information about the constant
			newconst.CalcAllInfo();
  
			// return the address of the data
			return m_consts.PushBack(newconst);
		}

		/// <summary>
		/// For a function local no storage is made: num, the caller's running slot counter, is
		/// returned with SIGN_BIT set and then incremented, e.g. num 3 gives 0x80000003 and leaves
		/// num at 4. A global gets a new empty Value in m_vars and its index. Both paths return -1
		/// at the MAX_VARS limit.
		/// </summary>
		public int AddVar(ref int num, bool infunc)
		{
			// add the value
			if (infunc)
			{
				if (num >= MAX_VARS)
				{
					return -1;
				}
				else
				{
					uint ret = (uint)num++;
					ret |= SIGN_BIT;
					return ((int)ret);
				}
			}
			else
			{
				// check make sure we aren't going over the limit for var count
				if (m_vars.Size() >= MAX_VARS)
					return -1;
  
				return m_vars.PushBack(new Value());
			}
		}

		/// <summary>
		/// Registered with PARAMS_EXACT; calllabel is a label id resolved through m_labels at call
		/// time, and baked false marks a prototype InternalCall refuses to run. Returns the
		/// function's id, or -1 when the table is full.
		/// </summary>
		public int AddPrilaRoScriptFunc (string name, int lparams, uint calllabel, bool baked)
		{
			// check for max functions
			if (m_funcs.Size() >= Function.MAX_FUNCS)
				return -1;
  
			// make a new function structure
			Function newfunc = new Function();
  
			newfunc.name = name;
			newfunc.type = (int)FUNC_TYPE.FUNC_SHILSCRIPT;
			newfunc.lparams = lparams;
			newfunc.limittype = PARAM_LIMIT.PARAMS_EXACT;
			newfunc.calllabel = (int)calllabel;
			newfunc.baked = baked;
  
			return m_funcs.PushBack(newfunc);
		}

		public int RegLabel()
		{
			// Reserves a label id whose target is 0 until SetLabel fills it.
			return m_labels.PushBack(0);
		}

		/// <summary>
		/// Host functions run at once and the code pointer steps past the call; script functions
		/// get a fresh page of f.vars empty Values, a return address and a jump to their label.
		/// Returns 1 on success and 0 after reporting a runtime error.
		/// </summary>
		public int InternalCall(int line, int func_id, int lparams)
		{
			// check for id invalidity
			if (func_id < 0 || func_id >= m_funcs.Size())
			{
				RuntimeError (line, "Invalid ID for OP_CALL: " + func_id);
				return 0;
			}
    
			// okay, it's a valid ID. now proceed with the call
			Function f = (Function)m_funcs[func_id];
    
			if (f.type == (int)FUNC_TYPE.FUNC_C)
			{
				// call the function
				if (f.address (this, lparams, f.user) == 0)
				{
					RuntimeError (line, "C function '" + f.name + "()' failed!");
					return 0;
				}
        
				// advance the code
				m_currcode++;
			}
			else
			{
				// cannot call functions that are prototyped
				if (f.baked == false)
				{
					RuntimeError (line, "Call to prototyped but not defined function '" + f.name + "()'");
					return 0;
				}
        
				// create a variable page for the call
				//  NOTE: vp is dropped in the OP_RETURN opcode or on rewind
				PrilaRoVector vp = new PrilaRoVector();

				for (int i = 0; i < f.vars; i++)
				{
					vp.PushBack(new Value());
				}
        
				// add the variable page
				m_pages.Push(vp);
        
				// add the call for when we return
				m_callstack.Push(m_currcode + 1);
        
				// now set the code to begin executing the beginning of the function
				m_currcode = (uint)((int)m_labels[f.calllabel]);
			}
    
			return 1;
		}
  
		// call on term
		public void TermWaitFunc()
	    {
			// The wait function is told WAIT_TERM before it is dropped.
			if (m_waitfunc != null)
				m_waitfunc (this, m_waituser, WAIT_TERM);
			m_waitfunc = null;
			m_waituser = null;
	    }

		public void MoveToEnd()
		{
			// The last opcode index is the position Done checks for.
			m_currcode = (uint)(m_opcodes.Size() - 1);
		}

	    // wait function
	    public delegate int WAITFUNC (State s, object vp, int i); 
 	}
}
