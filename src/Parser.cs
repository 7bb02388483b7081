/*
 * Compiles script source into the State's opcode list in one recursive-descent pass, pulling
 * tokens from a Lexer and keeping both the current token and the one after it. Stmt dispatches to
 * one method per statement form. Expressions descend through AssignExpr, BinaryExpr by precedence
 * row, UnaryExpr and BasicExpr, each appending opcodes as it matches tokens. Jumps target label
 * ids registered with the State and positioned later with SetLabel, so forward jumps need no
 * patching here. Tokens carry an index into the shared identifier table, whose entries are typed
 * and scoped as declarations are parsed and reset when their scope closes.
 */
using System;

namespace BrasaTor {
    public class Parser {
        /// <summary>
        /// Current nesting depth, 0 at global level. Every ScopeUp must be paired with a ScopeDown,
        /// because ScopeDown forgets identifiers by comparing their scope against this value.
        /// </summary>
        int m_scope;
        State m_S;
        Lexer m_L;
        /// <summary>
        /// Identifier table indexed by the id field of ID tokens. Entries are reused by name and
        /// re-typed as scopes open and close.
        /// </summary>
        PrilaRoVector m_ids;
        /// <summary>
        /// Label ids that break jumps to, with the innermost loop on top. Each loop method pushes
        /// before its body and pops when it is done.
        /// </summary>
        PrilaRoStack m_breakstack;
        /// <summary>
        /// Label ids that continue jumps to, pushed and popped in step with the break stack.
        /// </summary>
        PrilaRoStack m_contstack;
        /// <summary>
        /// True only while a function body is being compiled. ReturnStmt requires it, and DeclStmt
        /// passes it to AddVar.
        /// </summary>
        bool m_infunc;
        /// <summary>
        /// Running count of variables in the current function. AddVar updates it by ref, and it is
        /// saved into the Function's vars when the definition ends.
        /// </summary>
        int m_funcvars;
        Token m_lookahead;
        /// <summary>
        /// Second-token lookahead, which lets assignments, postfix operators and calls be
        /// recognised before the identifier is consumed.
        /// </summary>
        Token m_lookahead2;

        public Parser(State S, Inputter inputter)
        {
            m_S = S;
            m_L = new Lexer(S, this, inputter);
            m_ids = new PrilaRoVector();
            m_breakstack = new PrilaRoStack();
            m_contstack = new PrilaRoStack();
            // Placeholder second token; NextTok reads two fresh tokens whenever this slot's type
            // is UNKNOWN.
            m_lookahead2 = new Token("");

            //the host functions added before the script
            for(int i=0; i<m_S.m_funcs.Size(); i++)
            {
                // Each host function's name maps to an ID_FUNC identifier whose id is its index in
                // m_funcs, the index BasicExpr later packs into CALL.
                Identifier id = (Identifier)m_ids[AddID(((Function)m_S.m_funcs[i]).name)];
                id.type = ID_TYPE.ID_FUNC;
                id.id = i;
            }
        }

        /// <summary>
        /// Shifts the token window by one. When the second slot is UNKNOWN, as before the first
        /// call, both slots are filled from the lexer, so after Start's first call the current
        /// token is the script's first token.
        /// </summary>
        public void NextTok()
        {
            if(m_lookahead2.type==Globals.UNKNOWN)
            {
                m_lookahead = m_L.GetTokWrapper();
                m_lookahead2 = m_L.GetTokWrapper();
            }
            else
            {
                m_lookahead = m_lookahead2;
                m_lookahead2 = m_L.GetTokWrapper();
            }
        }

        /// <summary>
        /// On a type mismatch the State gets an error naming the expected and actual token kinds.
        /// The NextTok after the check is what consumes the token.
        /// </summary>
        public void Match(int tk)
        {
            if(m_lookahead.type!=tk)
                m_S.Error(m_lookahead.line,"Expected '"+Token.GetTokenName(tk)+"', got '"+Token.GetTokenName(m_lookahead.type)+"'");
            NextTok();
        }

        /// <summary>
        /// Returns the new opcode's index, which callers pass to SetLabel to make a label point at
        /// that opcode.
        /// </summary>
        public int AddOpcode(int id, int line, int val)
        {
            return m_S.m_opcodes.PushBack(new Opcode(id, line,val));
        }

        /// <summary>
        /// Returns the table index for a name. A new ID_UNDEF entry is appended only when no entry
        /// has the same hash and exact name, so repeated names always yield the same index. The
        /// search is linear over the whole table.
        /// </summary>
        public int AddID(string buf)
        {
            int hash = Globals.Hash(buf);

            int N = m_ids.Size();
            for(int i=0; i<N; i++)
            {
                Identifier id = (Identifier)m_ids[i];
                if(id.hash==hash && String.Compare(id.name,buf)==0)
                    return i;
            }
            Identifier new_id = new Identifier();
            new_id.name = buf;
            new_id.hash = hash;
            new_id.type = ID_TYPE.ID_UNDEF;
            return m_ids.PushBack(new_id);
        }

        public void ScopeUp() { m_scope++; }
        /// <summary>
        /// Resets every identifier declared at this depth or deeper to undefined, which lets a name
        /// from a closed block be declared again. Example: with m_scope 2, a variable at scope 2 is
        /// cleared and one at scope 1 is kept, then m_scope becomes 1.
        /// </summary>
        public void ScopeDown()
        {
            for(int i=0; i<m_ids.Size(); i++)
            {
                Identifier id=(Identifier)m_ids[i];
                if(id.scope>=m_scope)
                {
                    id.type = ID_TYPE.ID_UNDEF;
                    id.id = 0;
                    id.scope = 0;
                }
            }
            m_scope--;
        }


        /// <summary>
        /// Entry point. HALT is appended after the last top-level statement so execution does not
        /// run past the script. Any function left unbaked, as PrototypeStmt creates them, is then
        /// reported as prototyped but never defined.
        /// </summary>
        public void Start()
        {
            NextTok();
            while(m_lookahead.type!=(int)Tok.END)
                Stmt();
            
            AddOpcode((int)Op.HALT,m_lookahead.line,0);

            for(int i=0; i<m_S.m_funcs.Size(); i++)
            {
                Function f = (Function)m_S.m_funcs[i];
                if(f.baked==false)
                    m_S.Error(m_lookahead.line, "Function '"+f.name+"()' prototyped but not defined");
            }
        }

        /// <summary>
        /// Chooses the statement form from the current token alone. A lone semicolon is an empty
        /// statement, and anything unrecognised is compiled as an expression statement.
        /// </summary>
        public void Stmt()
        {
            switch(m_lookahead.type)
            {
                case (int)Tok.IF:
                    IfStmt();
                    break;
                case (int)Tok.WHILE:
                    WhileStmt();
                    break;
                case (int)Tok.DO:
                    DoStmt();
                    break;
                case (int)Tok.FOR:
                    ForStmt();
                    break;
                case (int)Tok.BREAK:
                    BreakStmt();
                    break;
                case (int)Tok.CONTINUE:
                    ContinueStmt();
                    break;
                case (int)Tok.VAR:
                    DeclStmt();
                    break;
                case (int)Tok.FUNC:
                    FuncStmt();
                    break;
                case (int)Tok.RETURN:
                    ReturnStmt();
                    break;
                case (int)Tok.PROTOTYPE:
                    PrototypeStmt();
                    break;
                case (int)Tok.EXIT:
                    ExitStmt();
                    break;
                case (int)Tok.OPENBRACE:
                    CompoundStmt();
                    break;
                case (int)Tok.SEMICOLON:
                    Match((int)Tok.SEMICOLON);
                    break;

                default:
                    ExprStmt();
                    break;
            }
        }


        /// <summary>
        /// Emits: condition, JZ l_else, then-branch, JUMP l_end, l_else, optional else-branch,
        /// l_end. Both labels exist even without an else, when they fall on consecutive NOPs. Only
        /// the then-branch gets its own ScopeUp here.
        /// </summary>
        public void IfStmt()
        {
            int l_else = m_S.RegLabel();
            int l_end = m_S.RegLabel();

            Match((int)Tok.IF);
            Match((int)Tok.OPENPAREN);
            Expr();
            Match((int)Tok.CLOSEPAREN);
            AddOpcode((int)Op.JZ,m_lookahead.line,l_else);
            ScopeUp();
            Stmt();
            ScopeDown();
            AddOpcode((int)Op.JUMP,m_lookahead.line,l_end);
            m_S.SetLabel(l_else, AddOpcode((int)Op.NOP,m_lookahead.line,0));

            if(m_lookahead.type==(int)Tok.ELSE)
            {
                Match((int)Tok.ELSE);
                Stmt();
            }

            m_S.SetLabel(l_end, AddOpcode((int)Op.NOP,m_lookahead.line,0));
        }

        /// <summary>
        /// Layout: l_top, condition, JZ l_out, body, JUMP l_top, l_out. Labels are pushed before
        /// the body so nested break and continue bind to this loop, and continue re-tests the
        /// condition. Every opcode carries the line of the while keyword.
        /// </summary>
        public void WhileStmt()
        {
            int l_top = m_S.RegLabel();
            int l_out = m_S.RegLabel();
            int line = m_lookahead.line;
            m_breakstack.Push(l_out);
            m_contstack.Push(l_top);

            Match((int)Tok.WHILE);
            Match((int)Tok.OPENPAREN);

            m_S.SetLabel(l_top,AddOpcode((int)Op.NOP,line,0));

            Expr();
            Match((int)Tok.CLOSEPAREN);
            AddOpcode((int)Op.JZ,line,l_out);
            ScopeUp();
            Stmt();
            ScopeDown();
            AddOpcode((int)Op.JUMP,line,l_top);
            m_S.SetLabel(l_out,AddOpcode((int)Op.NOP,line,0));

            m_breakstack.Pop();
            m_contstack.Pop();
        }

        /// <summary>
        /// Layout: l_top, body, l_cond, condition, JNZ l_top, l_out. continue targets l_cond rather
        /// than l_top, so the condition is still tested before another pass.
        /// </summary>
        public void DoStmt()
        {
            int l_top = m_S.RegLabel();
            int l_cond = m_S.RegLabel();
            int l_out = m_S.RegLabel();

            int line = m_lookahead.line;

            m_breakstack.Push(l_out);
            m_contstack.Push(l_cond);

            Match((int)Tok.DO);

            m_S.SetLabel(l_top, AddOpcode((int)Op.NOP,line,0));
            ScopeUp();
            Stmt();
            ScopeDown();
            
            // Line of the while keyword after the body, used for the condition's NOP.
            int line2 = m_lookahead.line;


            Match((int)Tok.WHILE);
            Match((int)Tok.OPENPAREN);

            m_S.SetLabel(l_cond, AddOpcode((int)Op.NOP,line2,0));
            Expr();
            int line3 = m_lookahead.line;
            Match((int)Tok.CLOSEPAREN);
            Match((int)Tok.SEMICOLON);
            AddOpcode((int)Op.JNZ,line3,l_top);
            m_S.SetLabel(l_out,AddOpcode((int)Op.NOP,line3,0));

            m_breakstack.Pop();
            m_contstack.Pop();
        }

        /// <summary>
        /// Layout: init, l_top, test, JZ l_out, JUMP l_body, l_test, step, JUMP l_top, l_body,
        /// body, l_mod as JUMP l_test, l_out. The step is emitted before the body because it is
        /// parsed first, so jumps route around it. Example: for(var i=0; i&lt;3; i++) f(); runs
        /// init, tests, jumps to the body, and l_mod jumps to the step, which jumps back to the
        /// test.
        /// </summary>
        public void ForStmt()
        {
            int l_top = m_S.RegLabel();
            int l_test = m_S.RegLabel();
            int l_body = m_S.RegLabel();
            int l_mod = m_S.RegLabel();
            int l_out = m_S.RegLabel();

            int line = m_lookahead.line;

            Match((int)Tok.FOR);
            Match((int)Tok.OPENPAREN);

            // This outer scope keeps variables declared in the init visible to test, step and
            // body. It is closed by the ScopeDown after the loop.
            ScopeUp();

            // The init is a full statement, so it consumes its own semicolon and may be a
            // declaration, an expression or an empty statement.
            Stmt();


            m_S.SetLabel(l_top, AddOpcode((int)Op.NOP,line,0));


            // Pushed after the init, so a break or continue there is not bound to this loop.
            // continue goes to l_mod so the step still runs.
            m_breakstack.Push(l_out);
            m_contstack.Push(l_mod);

            // With no test, no JZ is emitted and only break leaves the loop.
            if(m_lookahead.type!=(int)Tok.SEMICOLON)  //if there's anything to test...
            {
                Expr();
                AddOpcode((int)Op.JZ,line,l_out);  //if zero, bail
            }
            Match((int)Tok.SEMICOLON);

            AddOpcode((int)Op.JUMP,line,l_body); //then body
            m_S.SetLabel(l_test, AddOpcode((int)Op.NOP,line,0));
            // Step expressions are comma-separated, and each value is popped because only its side
            // effect matters.
            while(m_lookahead.type!=(int)Tok.CLOSEPAREN)
            {
                Expr();
                AddOpcode((int)Op.POP,line,0);
                if(m_lookahead.type==(int)Tok.CLOSEPAREN)
                    break;
                else
                    Match((int)Tok.COMMA);
            }
            Match((int)Tok.CLOSEPAREN);
            AddOpcode((int)Op.JUMP,line,l_top); //go back to top

            m_S.SetLabel(l_body, AddOpcode((int)Op.NOP,line,0));
            ScopeUp();
            Stmt();
            ScopeDown();
            m_S.SetLabel(l_mod,AddOpcode((int)Op.JUMP,m_lookahead.line,l_test));
            m_S.SetLabel(l_out, AddOpcode((int)Op.NOP,m_lookahead.line,0));

            ScopeDown();

            m_breakstack.Pop();
            m_contstack.Pop();
        }

        /// <summary>
        /// Jumps to the innermost enclosing loop's exit label. Outside any loop the State reports
        /// an illegal break.
        /// </summary>
        public void BreakStmt()
        {
            int line = m_lookahead.line;
            Match((int)Tok.BREAK);
            Match((int)Tok.SEMICOLON);
            if(m_breakstack.Size()==0)
                m_S.Error(line,"Illegal break");
            AddOpcode((int)Op.JUMP,line,(int)m_breakstack.Top());
        }

        /// <summary>
        /// Like break, but targets the continue label: the condition for while and do, the step for
        /// for.
        /// </summary>
        public void ContinueStmt()
        {
            int line = m_lookahead.line;
            Match((int)Tok.CONTINUE);
            Match((int)Tok.SEMICOLON);
            if(m_contstack.Size()==0)
                m_S.Error(line,"Illegal continue");
            AddOpcode((int)Op.JUMP,line,(int)m_contstack.Top());
        }

        /// <summary>
        /// Each declared name compiles to its initializer or the null constant, then POSTORE into
        /// the new slot and POP. POSTORE's value serves as the result of assignment expressions, so
        /// it is discarded here.
        /// </summary>
        public void DeclStmt()
        {
            Match((int)Tok.VAR);

            while(true)
            {
                // Match is used here only to report a missing identifier. The name is consumed by
                // the Match after the duplicate check.
                if(m_lookahead.type!=(int)Tok.ID)
                    Match((int)Tok.ID);
                int varit = m_lookahead.id;
                Identifier id = (Identifier)m_ids[varit];
                int line = m_lookahead.line;
                // Any name not undefined clashes, including one declared in an enclosing open
                // scope, since only closing scopes reset entries; shadowing is therefore rejected.
                if(id.type!=ID_TYPE.ID_UNDEF)
                    m_S.Error(line,id.name+" already declared");

                Match((int)Tok.ID);

                // The identifier is still undefined while its initializer is parsed, so var x = x;
                // reports x as undeclared.
                if(m_lookahead.type==(int)Tok.ASSIGN)
                {
                    Match((int)Tok.ASSIGN);
                    Expr();
                }
                else
                {
                    AddOpcode((int)Op.CONST,line,State.NULL_CONST_ID);
                }


                id = (Identifier)m_ids[varit];

                id.type = ID_TYPE.ID_VAR;
                id.scope = m_scope;
                // AddVar receives m_funcvars by ref and the in-function flag; -1 means no slot was
                // available.
                id.id = m_S.AddVar(ref m_funcvars, m_infunc);
                if(id.id==-1)
                    m_S.Error(line, "Ran out of variables!");

                AddOpcode((int)Op.POSTORE,line,id.id);
                AddOpcode((int)Op.POP,line,0);

                if(m_lookahead.type==(int)Tok.SEMICOLON)
                {
                    Match((int)Tok.SEMICOLON);
                    break;
                }
                else
                    Match((int)Tok.COMMA);
            }
        }

        /// <summary>
        /// Emits: JUMP l_func, l_body, parameter stores, body, null CONST and RET, l_func. The
        /// leading jump makes straight-line execution skip the body, and the trailing null return
        /// covers bodies that end without return. An existing prototype is completed rather than a
        /// new function being added.
        /// </summary>
        public void FuncStmt()
        {
            int l_func = m_S.RegLabel();
            int l_body = m_S.RegLabel();
            int line = m_lookahead.line;

            // Definitions are only allowed at depth 0, so they cannot nest inside blocks or other
            // functions.
            if(m_scope!=0)
                m_S.Error(m_lookahead.line, "Functions must have global scope");

            m_funcvars=0;

            // Opened before the name, so parameters sit at depth 1 and are cleared by the
            // ScopeDown after the body. The function name itself keeps scope 0.
            ScopeUp();
            Match((int)Tok.FUNC);

            if(m_lookahead.type!=(int)Tok.ID)
                Match((int)Tok.ID);
            int funcit = m_lookahead.id;
            Identifier id = (Identifier)m_ids[funcit];
            // A name left by PrototypeStmt may be defined once; any other existing meaning is a
            // redeclaration.
            if(id.type!=ID_TYPE.ID_UNDEF && id.type!=ID_TYPE.ID_PROTO)
                m_S.Error(m_lookahead.line,id.name+" already declared");

            bool proto_avail=(id.type==ID_TYPE.ID_PROTO);

            // Marked ID_FUNC before the body is compiled, so the body may call the function
            // recursively.
            id.type = ID_TYPE.ID_FUNC;

            if(!proto_avail)
            {
                id.scope = 0;
                id.id=0;
            }

            string fname = id.name;

            Match((int)Tok.ID);
            Match((int)Tok.OPENPAREN);
            AddOpcode((int)Op.JUMP,line,l_func);
            m_S.SetLabel(l_body, AddOpcode((int)Op.NOP,line,0));

            int lparams=0;
            if(m_lookahead.type!=(int)Tok.CLOSEPAREN)
            {
                PrilaRoStack v = new PrilaRoStack();
                PrilaRoStack vl = new PrilaRoStack();
                while(true)
                {
                    // Checked at the top of each pass as well as after each name, so a trailing
                    // comma before ')' is accepted.
                    if(m_lookahead.type==(int)Tok.CLOSEPAREN) break;
                    if(m_lookahead.type!=(int)Tok.ID)
                        m_S.Error(m_lookahead.line,"Expected identifier");

                    int varit = m_lookahead.id;
                    id = (Identifier)m_ids[varit];
                    if(id.type!=ID_TYPE.ID_UNDEF)
                        m_S.Error(m_lookahead.line,id.name+" already declared");
                    id.type = ID_TYPE.ID_VAR;
                    id.scope = m_scope;
                    id.id = m_S.AddVar(ref m_funcvars,true);
                    if(id.id==-1)
                        m_S.Error(m_lookahead.line, "Ran out of variables!");

                    v.Push(id.id);
                    vl.Push(m_lookahead.line);

                    Match((int)Tok.ID);
                    if(m_lookahead.type!=(int)Tok.CLOSEPAREN)
                        Match((int)Tok.COMMA);
                }

                // The caller evaluates arguments left to right, so the last one is on top and the
                // stores run in reverse. Example: f(a, b) called as f(1, 2) stores 2 into b, pops,
                // then stores 1 into a.
                lparams = v.Size();
                while(v.Size()>0)
                {
                    AddOpcode((int)Op.POSTORE, (int)vl.Top(), (int)v.Top());
                    AddOpcode((int)Op.POP,(int)vl.Top(),0);
                    v.Pop();
                    vl.Pop();
                }
            }

            Match((int)Tok.CLOSEPAREN);

            int nid;
            if(!proto_avail)
            {
                // The new function's call label is l_body, the NOP before the parameter stores.
                nid = m_S.AddPrilaRoScriptFunc(fname, lparams, (uint)l_body, true);
                if(nid==-1)
                    m_S.Error(line, "Can't add '"+fname+"' - Reached "+Function.MAX_FUNCS+"-function limit");

                id = (Identifier)m_ids[funcit];
                id.id = nid;
            }
            else
            {
                // Completing a prototype reuses its stored index and sets the call label. baked
                // marks it defined for Start's check, and the parameter count must equal the
                // prototype's.
                id = (Identifier)m_ids[funcit];
                nid = id.id;
                ((Function)m_S.m_funcs[nid]).calllabel = l_body;
                ((Function)m_S.m_funcs[nid]).baked = true;
                if(((Function)m_S.m_funcs[nid]).lparams!=lparams)
                    m_S.Error(line,"Parameters for '"+fname+"()' definition don't match prototype");
            }

            // Set around the body so that return is accepted and declarations inside are allocated
            // as function variables.
            m_infunc = true;
            CompoundStmt();
            m_infunc = false;

            AddOpcode((int)Op.CONST,line,State.NULL_CONST_ID);
            AddOpcode((int)Op.RET,line,0);

            ScopeDown();


            m_S.SetLabel(l_func, AddOpcode((int)Op.NOP,line,0));

            // Saved only after the body, so the count includes the parameters and every local
            // declared at any depth.
            Function func = (Function)m_S.m_funcs[nid];
            func.vars = m_funcvars;
            m_funcvars=0;
        }

        /// <summary>
        /// Registers a function before its body exists, with its name, parameter count, call label
        /// 0 and baked false. Parameter names are only checked for clashes and counted, not
        /// declared, so FuncStmt can declare them later.
        /// </summary>
        public void PrototypeStmt()
        {
            if(m_scope!=0)
                m_S.Error(m_lookahead.line, "Functions must have global scope");

            int line = m_lookahead.line;

            Match((int)Tok.PROTOTYPE);

            int protoit = m_lookahead.id;
            Identifier id = (Identifier)m_ids[protoit];
            if(id.type!=ID_TYPE.ID_UNDEF)
                m_S.Error(m_lookahead.line,id.name+" already declared");

            id.type = ID_TYPE.ID_PROTO;
            id.scope = 0;
            id.id = 0;

            string fname = id.name;

            int lparams=0;

            Match((int)Tok.ID);
            Match((int)Tok.OPENPAREN);
            if(m_lookahead.type!=(int)Tok.CLOSEPAREN)
            {
                while(true)
                {
                    if(m_lookahead.type!=(int)Tok.ID) Match((int)Tok.ID);
                    Identifier tid = (Identifier)m_ids[m_lookahead.id];
                    if(tid.type!=ID_TYPE.ID_UNDEF)
                        m_S.Error(m_lookahead.line,tid.name+" already declared");
                    Match((int)Tok.ID);
                    lparams++;
                    if(m_lookahead.type==(int)Tok.CLOSEPAREN) break;
                    Match((int)Tok.COMMA);
                }
            }

            Match((int)Tok.CLOSEPAREN);
            Match((int)Tok.SEMICOLON);

            int nid = m_S.AddPrilaRoScriptFunc(fname, lparams, 0, false);
            if(nid==-1)
                m_S.Error(line, "Can't add '"+fname+"' - Reached "+Function.MAX_FUNCS+"-function limit");

            id = (Identifier)m_ids[protoit];
            id.id = nid;
        }

        /// <summary>
        /// Emits HALT at this point, as Start does at the end of the script; it is accepted at any
        /// depth.
        /// </summary>
        public void ExitStmt()
        {
            AddOpcode((int)Op.HALT,m_lookahead.line,0);
            Match((int)Tok.EXIT);
            Match((int)Tok.SEMICOLON);
        }

        /// <summary>
        /// Every return leaves one value for RET: the expression's value, or the null constant for
        /// a bare return.
        /// </summary>
        public void ReturnStmt()
        {
            if(m_infunc==false)
                m_S.Error(m_lookahead.line,"Illegal return");

            Match((int)Tok.RETURN);
            if(m_lookahead.type==(int)Tok.SEMICOLON)
            {
                AddOpcode((int)Op.CONST,m_lookahead.line,State.NULL_CONST_ID);
            }
            else
            {
                Expr();
            }

            AddOpcode((int)Op.RET,m_lookahead.line,0);
            Match((int)Tok.SEMICOLON);
        }

        /// <summary>
        /// Opens a scope for the block's declarations. The END check stops an unterminated block,
        /// where the loop would otherwise keep calling Stmt at end of input.
        /// </summary>
        public void CompoundStmt()
        {
            Match((int)Tok.OPENBRACE);
            ScopeUp();
            while(m_lookahead.type!=(int)Tok.CLOSEBRACE)
            {
                Stmt();
                if(m_lookahead.type == (int)Tok.END)
                    m_S.Error(m_lookahead.line, "Unexpected end of script");
            }
            ScopeDown();
            Match((int)Tok.CLOSEBRACE);
        }


        /// <summary>
        /// The expression's value is popped, so statements leave the stack as they found it.
        /// </summary>
        public void ExprStmt()
        {
            Expr();
            AddOpcode((int)Op.POP,m_lookahead.line,0);
            Match((int)Tok.SEMICOLON);
        }


        public void Expr()
        {
            AssignExpr();
        }

        /// <summary>
        /// The second lookahead decides whether this is an assignment before anything is consumed:
        /// an ID followed by = or by a token listed in ASSIGN_OPS. The right side recurses here, so
        /// a = b = 1 stores into b first, and that value, left by POSTORE, is then stored into a.
        /// </summary>
        public void AssignExpr()
        {
            bool assign=false;
            int tok=0;
            int opcode=0;
            if(m_lookahead2.type==(int)Tok.ASSIGN)
            {
                tok = (int)Tok.ASSIGN;
                opcode = 0;
                assign=true;
            }
            else
            {
                for(int i=0; i < Ops.ASSIGN_OPS.Length; i++)
                {
                    if(Ops.ASSIGN_OPS[i].tk==m_lookahead2.type)
                    {
                        tok = m_lookahead2.type;
                        opcode = Ops.ASSIGN_OPS[i].opcode;
                        assign=true;
                        break;
                    }
                }
            }

            if(assign)
            {
                if(m_lookahead.type!=(int)Tok.ID)
                    m_S.Error(m_lookahead.line,"Expected identifier");

                int varnum =GetVarID();
                int line = m_lookahead.line;

                Match((int)Tok.ID);
                Match(tok);
                // A compound assignment pushes the old value first. Example: x += 2 emits PUSH x,
                // the right side, the table's opcode for +=, then POSTORE x. Opcode 0 marks plain
                // = and skips both extra steps.
                if(opcode!=0)
                {
                    AddOpcode((int)Op.PUSH,line,varnum);
                }
                AssignExpr();
                if(opcode!=0)
                {
                    AddOpcode(opcode,line,varnum);
                }
                AddOpcode((int)Op.POSTORE,line,varnum);
            }
            else
            {
                BinaryExpr(0);
            }
        }

        /// <summary>
        /// Precedence climbing over the BINARY_OPS table: row 0 binds loosest, and row BINARY_ROWS
        /// falls through to unary expressions. Each row parses a higher-row operand, then loops
        /// while the current token is one of its operators, emitting the operator after its right
        /// operand, so a - b - c yields (a - b) - c.
        /// </summary>
        public void BinaryExpr(int row)
        {
            if(row==Ops.BINARY_ROWS)
            {
                UnaryExpr();
                return;
            }

            BinaryExpr(row+1);



            while(true)
            {
                    bool found=false;
                    for(int i=0; i<Ops.BINARY_COLS; i++)
                    {
                        BinaryOp op = Ops.BINARY_OPS[row,i];
                        // A zero token marks the end of the row's operators. Reaching it means the
                        // current token matched none of them, so the row is finished.
                        if(op.tk==0)
                            return;

                        if(m_lookahead.type==op.tk)
                        {
                            int line=m_lookahead.line;

                            Match(op.tk);
                            BinaryExpr(row+1);

                            AddOpcode(op.opcode,line,0);
                            found=true;
                            break;
                        }
                    }
                    if(!found)
                        return;
            }
        }

        /// <summary>
        /// Prefix operators recurse, so they stack, as in - -x or !-x. The operand is compiled
        /// first and the operator emitted after it.
        /// </summary>
        public void UnaryExpr()
        {
            int line=m_lookahead.line;
            int opcode=0;
            switch(m_lookahead.type)
            {
                case (int)Tok.NOT:
                    opcode = (int)Op.NOT;
                    break;
                case (int)Tok.ADD:
                    opcode = (int)Op.UNP;
                    break;
                case (int)Tok.BINNOT:
                    opcode = (int)Op.BINNOT;
                    break;
                case (int)Tok.SUB:
                    opcode = (int)Op.UNM;
                    break;

                //++i
                case (int)Tok.ADDADD:
                {
                    // Pre-increment emits PUSH, INC, POSTORE, leaving the new value as the result.
                    Match((int)Tok.ADDADD);
                    int varnum = GetVarID();
                    Match((int)Tok.ID);
                    AddOpcode((int)Op.PUSH,line,varnum);
                    AddOpcode((int)Op.INC,line,0);
                    AddOpcode((int)Op.POSTORE,line,varnum);
                }
                return;
                //--i
                case (int)Tok.SUBSUB:
                {
                    Match((int)Tok.SUBSUB);
                    int varnum = GetVarID();
                    Match((int)Tok.ID);
                    AddOpcode((int)Op.PUSH,line,varnum);
                    AddOpcode((int)Op.DEC,line,0);
                    AddOpcode((int)Op.POSTORE,line,varnum);
                }
                return;

                default:
                    if(m_lookahead.type==(int)Tok.ID)
                    {
                        if(m_lookahead2.type==(int)Tok.ADDADD)
                        {
                            // Postfix emits PUSH, DUP, INC, POSTORE, POP. Trace for x = 5: the
                            // stack goes 5, then 5 5, then 5 6; 6 is stored, and POP leaves 5, so
                            // x++ yields the old value.
                            int varnum = GetVarID();
                            Match((int)Tok.ID);
                            Match((int)Tok.ADDADD);
                            AddOpcode((int)Op.PUSH,line,varnum);
                            AddOpcode((int)Op.DUP,line,0);
                            AddOpcode((int)Op.INC,line,0);
                            AddOpcode((int)Op.POSTORE,line,varnum);
                            AddOpcode((int)Op.POP,line,0);
                        }
                        else if(m_lookahead2.type==(int)Tok.SUBSUB)
                        {
                            int varnum = GetVarID();
                            Match((int)Tok.ID);
                            Match((int)Tok.SUBSUB);
                            AddOpcode((int)Op.PUSH,line,varnum);
                            AddOpcode((int)Op.DUP,line,0);
                            AddOpcode((int)Op.DEC,line,0);
                            AddOpcode((int)Op.POSTORE,line,varnum);
                            AddOpcode((int)Op.POP,line,0);
                        }
                        else
                        {
                            BasicExpr();
                        }
                    }
                    else
                    {
                        BasicExpr();
                    }
                return;
            }

            // Reached only for the four prefix operators that break out of the switch; every other
            // case returns.
            Match(m_lookahead.type);
            UnaryExpr();
            AddOpcode(opcode,line,0);
        }

        /// <summary>
        /// Parses a call, a variable, a constant or a parenthesised expression, the operands at the
        /// bottom of the precedence chain.
        /// </summary>
        public void BasicExpr()
        {
            if(m_lookahead.type==(int)Tok.ID)
            {
                if(m_lookahead2.type==(int)Tok.OPENPAREN)
                {
                    int sourceline = m_lookahead.line;
                    Identifier id = (Identifier)m_ids[m_lookahead.id];
                    // Prototyped names are callable, so a call may come before the definition; id
                    // already holds the index from PrototypeStmt.
                    if(id.type!=ID_TYPE.ID_FUNC && id.type!=ID_TYPE.ID_PROTO)
                    {
                        m_S.Error(m_lookahead.line,id.name+" is not a function");
                    }
                    int varnum = id.id;
                    Match((int)Tok.ID);
                    Match((int)Tok.OPENPAREN);
                    int lparams=0;

                    //parameter list
                    while(m_lookahead.type!=(int)Tok.CLOSEPAREN)
                    {
                        // Each argument leaves one value, and FuncStmt's parameter stores take
                        // them off in reverse order.
                        Expr();
                        lparams++;
                        if(m_lookahead.type==(int)Tok.CLOSEPAREN)
                            break;
                        Match((int)Tok.COMMA);
                    }

                    Match((int)Tok.CLOSEPAREN);

                    Function fdef = (Function)m_S.m_funcs[varnum];
                    // The count is checked against the function's limit type: exactly, at least,
                    // or at most lparams. Example: a PARAMS_MIN function with lparams 1 accepts 1
                    // or more arguments and rejects 0.
                    if(
                        (fdef.limittype==PARAM_LIMIT.PARAMS_EXACT && lparams!=fdef.lparams)
                        ||
                        (fdef.limittype==PARAM_LIMIT.PARAMS_MIN && lparams<fdef.lparams)
                        ||
                        (fdef.limittype==PARAM_LIMIT.PARAMS_MAX && lparams>fdef.lparams)
                        )
                        m_S.Error(sourceline,fdef.name+"() doesn't take "+lparams+" parameters");

                    // The CALL operand packs the function index and the argument count into one
                    // word with MakeWord.
                    AddOpcode((int)Op.CALL,sourceline,(int)Function.MakeWord((uint)varnum,(uint)lparams));
                }
                else
                {
                    AddOpcode((int)Op.PUSH,m_lookahead.line,GetVarID());
                    Match((int)Tok.ID);
                }
            }
            else if(m_lookahead.type==(int)Tok.CONST)
            {
                // The constant token's id is used as the operand.
                AddOpcode((int)Op.CONST,m_lookahead.line,m_lookahead.id);
                Match((int)Tok.CONST);
            }
            else if(m_lookahead.type==(int)Tok.OPENPAREN)
            {
                Match((int)Tok.OPENPAREN);
                Expr();
                Match((int)Tok.CLOSEPAREN);
            }
            else
            {
                m_S.Error(m_lookahead.line, "Expected identifier, constant or '('");
            }
        }

        /// <summary>
        /// Returns the slot of the variable named by the current token without consuming it;
        /// callers Match the identifier afterwards. Undefined names and names of other kinds are
        /// reported, and 0 is returned after the report.
        /// </summary>
        public int GetVarID()
        {
            if(m_lookahead.type!=(int)Tok.ID)
                    Match((int)Tok.ID);
            Identifier id = (Identifier)m_ids[m_lookahead.id];
            int line = m_lookahead.line;

            if(id.type==ID_TYPE.ID_VAR)
            {
                return id.id;
            }
            else if(id.type==ID_TYPE.ID_UNDEF)
            {
                m_S.Error(line, "Undeclared identifier: "+id.name);
            }
            else
            {
                m_S.Error(line, "Not a variable: "+id.name);
            }

            return 0;
        }
    }
}
