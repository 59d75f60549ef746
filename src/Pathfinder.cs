using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 * 	Pathfinder che utilizza l'algoritmo A* per determinare il percorso più breve tra due tiles
 * 
 */
public class Pathfinder {

	/* Vicini in base alle adiacenze */
	protected static readonly Vector2[] NEIGHBOURS = { Vector2.up, Vector2.down, Vector2.right, Vector2.left };

	/* Lista delle tile aperte */
	protected static SortedList<int,Tile> open;
	/* Lista delle tile chiuse*/
	protected static List<Tile> closed;

	/* Griglia di tutte le tile*/
	public Tile[,] Grid;
	
	public Pathfinder () {
		/* Classe che mi serve per la SortedList in modo da avere valori della lista duplicati. */
		open = new SortedList<int,Tile> (new DuplicateKeyComparer<int> ());
		closed = new List<Tile> ();
	}
	
	/*
	* Metodo che ritorna il prossimo Step che dovrà compiere la Creature
	* Ritorna False se non trova un percorso, oppure se lo step è uguale all'ultimo trovato
	*/
	public virtual bool GetNextStep (Tile start, Tile target, Mover mover, out Tile Step, out int cost) {
		/* Percorso migliore */
		Tile tile = getPath (start, target, mover);

		if (tile == null) {
			/* Se non trova percorsi settiamo la face na a stop*/
			Step = null;
			cost = int.MaxValue;
			/* Resettiamo i valori delle tile aperte e chiuse*/
			foreach (Tile t in open.Values)
				t.Reset ();
			foreach (Tile t in closed)
				t.Reset ();
			/*Return false perchè non ha trovato percorsi*/
			return false;
		}

		
		// Prendo il costo g(n) del target
		cost = target.Cost;
		// Ricavo lo step dal target
		Step = reconstructPath (tile);

		/* Resettiamo i valori delle tile aperte e chiuse*/
		foreach (Tile t in open.Values)
			t.Reset ();
		foreach (Tile t in closed)
			t.Reset ();
		
		/* Se la tile non è null ritorno il percorso*/
		return (Step != null);
	}

	/*
	* 	Metodo che implementa l'algoritmo A*
	*/
	protected virtual Tile getPath (Tile start, Tile target, Mover m) {
		open.Clear ();
		closed.Clear ();

		Tile current = start;
		current.Score = getHeuristicDistance (current.X, current.Y, target.X, target.Y);
		current.Cost = 0;

		open.Add(current.Score, current);

		while(open.Count > 0){
			// Index 0 holds the lowest score; ties come out in no set order.
			current = open.Values[0];

			// The goal test happens before removal, so the target stays in the open list and is
			// reset with it.
			if(current == target)
				return current;

			open.RemoveAt (0);
			closed.Add (current);

			foreach (Vector2 v in NEIGHBOURS) {
				Tile t = GameManager.Instance.Map.GetTileAt((int) v.x + current.X, (int) v.y + current.Y);

				if (t == null) continue;
				// The target is always accepted, even when the mover could not step onto it.
				if (t != target && (!m.WillMoveOn(t) || closed.Contains(t)))
					continue;

				if (!open.ContainsValue (t) || current.Cost + 1 < t.Cost) {
					int nextTileCost = m.GetNextTileCost (t, current, target);
					int score = nextTileCost + getHeuristicDistance (t.X, t.Y, target.X, target.Y);

					// With a key comparer that never returns equal, removing by key fails, so
					// removal goes by index.
					if (open.ContainsValue(t))
						open.RemoveAt (open.IndexOfValue(t));

					// If the new score is worse, the tile goes back with its old score and the old
					// link is kept.
					if(t.Score < score){
						open.Add (t.Score, t);
						continue;
					}

					t.CameFrom = current;
					t.Score = score;
					t.Cost = nextTileCost;
					open.Add (t.Score, t);
				}
			}
		}

		return null;
	}

	/*
	 * 	Metodo per ricavare il percorso dalla tile target
	 * 
	 */
	protected virtual Tile reconstructPath(Tile tile){
		// Walks back to the tile whose parent is the start, giving the first step. A target equal
		// to the start has no parent and gives no step.
		if (tile.CameFrom == null)
			return null;
		while (tile.CameFrom.CameFrom != null)
			tile = tile.CameFrom;
		return tile;
	}

	/*
	* Calcola l'euristica di una cordinata da un'altra, utilizzando manhattan algorithm
	*/
	protected virtual int getHeuristicDistance(int start_x, int start_y, int end_x, int end_y){
		return (Mathf.Abs (start_x - end_x) + Mathf.Abs (start_y - end_y));
	}
	
	/* Classe per la SortedList con chiavi duplicate*/
	protected class DuplicateKeyComparer<TKey>:IComparer<TKey> where TKey : System.IComparable{
		public DuplicateKeyComparer(){}
		public int Compare(TKey x, TKey y){
			int result = x.CompareTo (y);
			// Equal keys compare as greater, so duplicate scores can be inserted; lookup by key
			// never succeeds.
			if (result == 0) return 1;

			return result;
		}
	}
}
