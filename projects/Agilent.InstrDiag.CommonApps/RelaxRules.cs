/*
 * Keeps the state and rules of a grid box-pushing puzzle. LoadLevels parses the XML once, then
 * LoadLevel builds walls, boxes, goals and the player from one level's text rows, and Restart
 * resets positions, history and the move string. TryMove checks a one-cell step against walls and
 * boxes, pushes at most one box, and records the step in a History and as a letter in Solution.
 * emptyGoals is kept current by moveBox, and Solved is true when it reaches zero.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Text;

namespace Agilent.InstrDiag.CommonApps
{
	public class RelaxRules
	{
		private Logger log;
		private XmlNodeList Levels;
		private int levelNumber;
		private string levelName;
		private int levelWidth;
		private int levelHeight;
		private int maxMoves;
		/// <summary>
		/// Counts boxes that are not on a goal, not goals without a box.
		/// </summary>
		private int emptyGoals;
		private History history;
		private StringBuilder solution;

		public int LevelWidth
		{
			get {return this.levelWidth;}
		}
		public int LevelHeight
		{
			get {return this.levelHeight;}
		}
		public int MaxMoves
		{
			get {return this.maxMoves;}
		}
		public ArrayList Walls
		{
			get {return this.walls;}
		}
		public ArrayList Boxes
		{
			get {return this.boxes;}
		}
		public ArrayList Goals
		{
			get {return this.goals;}
		}
		public Item Me
		{
			get {return this.me;}
		}
		public bool Solved
		{
			get {return this.emptyGoals==0;}
		}
		public int LastDx
		{
			get {return this.lastDx;}
		}
		public int LastDy
		{
			get {return this.lastDy;}
		}
		public string Solution
		{
			get {return this.solution.ToString();}
		}

		private ArrayList walls=new ArrayList();
		private ArrayList boxes=new ArrayList();
		private ArrayList goals=new ArrayList();
		/// <summary>
		/// Player at (0,0) until LoadLevel sets it from the level text.
		/// </summary>
		private Item me=new Item(0,0,ItemType.Sokoban);
		/// <summary>
		/// The marker points right until the first move.
		/// </summary>
		private int lastDx=1;
		private int lastDy=0;

		public RelaxRules(Logger log)
		{
			this.log=log;
			history=new History(log);
			solution=new StringBuilder();
		}

		/// <summary>
		/// Load a list of level descriptions from XML file 
		/// </summary>
		/// <param name="file">XML file</param>
		public void LoadLevels(Stream file)
		{
			XmlDocument doc=new XmlDocument();
			doc.Load(file);
			// Every Level element at any depth, in document order; LoadLevel indexes into this
			// list.
			this.Levels=doc.SelectNodes("//Level");
			log("Found "+Levels.Count.ToString()+" levels");
		}

		/// <summary>
		/// Load the description of one particular level from the Levels-listing
		/// </summary>
		/// <param name="level"></param>
		public void LoadLevel(int level)
		{
            // level is 1-based and LoadLevels must have run first; a number past the end of the
            // list leaves no node to read.
            XmlNode node = this.Levels[level-1];
			XmlAttributeCollection attrs=node.Attributes;
			this.levelNumber=level;
			this.levelName=attrs["Id"].Value;
			this.levelWidth=int.Parse(attrs["Width"].Value);
			this.levelHeight=int.Parse(attrs["Height"].Value);
			// MaxMoves is optional: when it is missing or not a number the empty catch leaves
			// int.MaxValue, so any solution counts as within the limit.
			this.maxMoves=int.MaxValue;
			try 
			{
				this.maxMoves=int.Parse(attrs["MaxMoves"].Value);
			} 
			catch 
			{
			}

			log("levelNumber="+levelNumber.ToString());
			log("levelName="+levelName);
			log("levelDimensions="+this.levelWidth.ToString()+"*"+this.levelHeight.ToString());
			log("maxMoves="+this.maxMoves.ToString());

			// One L child per row; rows shorter than Width are treated as padded with empty cells
			// by the x < line.Length check.
			XmlNodeList lines=node.SelectNodes("L");

			this.goals.Clear();
			this.boxes.Clear();
			this.walls.Clear();
			this.me=null;
			for (int y=0;y<this.levelHeight;y++) 
			{
				string line=lines[y].InnerText;
				for (int x=0;x<this.levelWidth;x++) 
				{
					char lineX=' ';
					if (x<line.Length) lineX=line[x];
					// '#' wall, '$' box, '.' goal, '@' player; '*' is a box already on a goal and
					// '+' the player standing on a goal. Space, '=' and any other character leave
					// the cell empty.
					switch (lineX) 
					{
						case ' ': break;
						case '#': this.walls.Add(new Item(x,y,ItemType.Wall)); break;
						case '$': this.boxes.Add(new Item(x,y,ItemType.Box)); break;
						case '.': this.goals.Add(new Item(x,y,ItemType.Goal)); break;
						case '@': this.me=new Item(x,y,ItemType.Sokoban); break;
						case '*': this.boxes.Add(new Item(x,y,ItemType.Box)); this.goals.Add(new Item(x,y,ItemType.Goal)); break;
						case '+': this.me=new Item(x,y,ItemType.Sokoban); this.goals.Add(new Item(x,y,ItemType.Goal)); break;
						case '=': break;
						default: break;
					}
				}
			}

			this.Restart();
		}

		/// <summary>
		/// restart the current level: put stuff back to initial position
		/// </summary>
		public void Restart()
		{
			// Every box returns to its start cell and is counted if it is not on a goal: three
			// boxes with one placed by '*' give emptyGoals = 2.
			this.emptyGoals=0;
			foreach (Item box in this.boxes) 
			{
				box.Restart();
				if (!this.IsOnGoal(box.x,box.y)) this.emptyGoals++;
			}
			this.me.Restart();
			this.history.Clear();
			this.solution.Length=0;
			log("boxes="+this.boxes.Count.ToString()+", goals="+this.goals.Count.ToString()+", emptyGoals="+this.emptyGoals.ToString());
		}

		public bool IsOnGoal(int x,int y) 
		{
			foreach (Item goal in this.goals) 
			{
				if (goal.x==x && goal.y==y) return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the wall or box at a cell, walls first; goals are never returned, so a goal cell
		/// counts as free.
		/// </summary>
		private Item GetItem(int x,int y) 
		{
			foreach (Item wall in this.walls) 
			{
				if (wall.x==x && wall.y==y) return wall;
			}
			foreach (Item box in this.boxes) 
			{
				if (box.x==x && box.y==y) return box;
			}
			return null;
		}

		/// <summary>
		/// Try to move the sokoban
		/// </summary>
		/// <param name="dx"></param>
		/// <param name="dy"></param>
		/// <param name="undoable"></param>
		/// <returns></returns>
		public Move TryMove(int dx,int dy,bool undoable) 
		{
			Move ret=null;
			// Once solved, no step is accepted until Restart or an undo that moves a box off a
			// goal.
			if (this.emptyGoals==0) 
			{
				log("Can not move; puzzle was solved");
			} 
			else 
			{
				// The facing direction is stored before the step is checked, so a blocked step
				// still turns the marker.
				this.lastDx=dx; this.lastDy=dy;
				int oldX=this.me.x; int oldY=this.me.y;
				int x=oldX+dx; int y=oldY+dy;
				Item next=this.GetItem(x,y);
				// Free cell: the player steps. Box: it is pushed only if the cell beyond is free,
				// so a box never goes into a wall or another box. A wall, or a blocked box, gives
				// null and nothing moves.
				if (next==null) 
				{
					this.moveSokoban(dx,dy);
					ret=new Move(dx,dy,null);
				} 
				else 
				{
					if (next.type==ItemType.Box) 
					{
						Item next2=this.GetItem(x+dx,y+dy);
						if (next2==null) 
						{
							this.moveSokoban(dx,dy);
							this.moveBox(next,dx,dy);	
							ret=new Move(dx,dy,next);
						}
					}
				}
			}

			if (ret!=null) 
			{
				// RedoMove passes false because History.Redo has already advanced past this entry.
				if (undoable) this.history.Do(ret);
				// Index dx*2 + dy + 2 gives 0 for left, 1 up, 3 down and 4 right, picking L, U, D
				// or R.
				this.solution.Append("LU.DR"[dx+dx+dy+2]);
				log(this.solution.ToString());
			}
			return ret;
		}

		private void moveSokoban(int dx,int dy) 
		{
			this.me.Move(dx,dy);
		}

		private void moveBox(Item item,int dx,int dy) 
		{
			// Adjusts by where the box leaves and lands: goal to floor adds 1, floor to goal
			// subtracts 1, goal to goal leaves the count unchanged.
			if (this.IsOnGoal(item.x,item.y)) this.emptyGoals++;
			item.Move(dx,dy);
			if (this.IsOnGoal(item.x,item.y)) this.emptyGoals--;
			if (this.emptyGoals==0) 
			{
				// TryMove calls this before History.Do, so MoveCount does not yet include the
				// current move.
				if (this.MoveCount<this.maxMoves)	log("Solved!"); 
					else log("You did it, but in too many moves");
			}
		}

		public bool CanUndo
		{
			get {return this.history.CanUndo;}
		}

		public bool CanRedo
		{
			get {return this.history.CanRedo;}
		}

		public int MoveCount 
		{
			get {return this.history.Index;}
		}
		/// <summary>
		/// Undo the last move
		/// </summary>
		/// <returns></returns>	
		public Move UndoMove()
		{
			Move ret=(Move) this.history.Undo();
			Item item=ret.boxPushed;

            this.lastDx = ret.dx;
            this.lastDy = ret.dy;
			// Reverses the step without collision checks: box back by the negated offset, then the
			// player; moveBox also restores emptyGoals.
			if (item!=null) this.moveBox(item,-this.lastDx,-this.lastDy);
			this.moveSokoban(-this.lastDx,-this.lastDy);
            // Cuts the move letters to the new move count, dropping the last letter.
            this.solution.Length = this.MoveCount;
			return ret;
		}
		/// <summary>
		/// Do the last undone move again
		/// </summary>
		/// <returns></returns>
		public Move RedoMove()
		{
			Move ret=(Move) this.history.Redo();
			// Re-applies the step through TryMove with undoable false so the history entry is not
			// stored twice; TryMove appends its letter again.
			this.TryMove(ret.dx,ret.dy,false);
			return ret;
		}

	}
}
