using UnityEngine;

/// <summary>
/// A variant that, when the target cannot be reached, heads toward the closest visited tile.
/// </summary>
public class PathfinderA : Pathfinder {

	public PathfinderA () {
		
	}
	
	/*
	* Metodo che ritorna il prossimo Step che dovrà compiere la Creature
	* Ritorna False se non trova un percorso, oppure se lo step è uguale all'ultimo trovato
	*/
	public override bool GetNextStep (Tile start, Tile target, Mover mover, out Tile Step, out int cost) {
		/* Percorso migliore */
		Tile tile = getPath (start, target, mover);
		if (tile == null) {
			int min = int.MaxValue;
            Tile t_min = null;
            // Picks the closed tile nearest the target by Manhattan distance; the first found wins
            // ties.
            foreach (Tile t in closed) {
                int dist = getHeuristicDistance(t.X, t.Y, target.X, target.Y);
                if (dist < min) {
                    t_min = t;
                    min = dist;
                }
            }
            // Falls back only if that tile is strictly closer than the start; with the start at
            // distance 5 and the best tile at 5, no step is made.
            if (min < getHeuristicDistance(start.X, start.Y, target.X, target.Y)) {
                tile = t_min;
            } else {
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
		}

		
		// g(n) of the tile reached: the target, or the nearest tile when falling back
		cost = tile.Cost;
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
	protected override Tile getPath (Tile start, Tile target, Mover m) {
		open.Clear ();
		closed.Clear ();

		Tile current = start;
		current.Score = getHeuristicDistance (current.X, current.Y, target.X, target.Y);
		current.Cost = 0;

		open.Add(current.Score, current);

		while (open.Count > 0) {
			current = open.Values[0];

            // Unlike the base search, the current tile is closed before the goal test, so the
            // target ends in closed.
            open.RemoveAt (0);
            closed.Add (current);

			if (current == target)
				return current;

			foreach (Vector2 v in NEIGHBOURS) {
				Tile t = GameManager.Instance.Map.GetTileAt ((int)v.x + current.X, (int)v.y + current.Y);

				if (t == null) continue;
				if (t != target && (!m.WillMoveOn (t) || closed.Contains (t)))
					continue;

				if (!open.ContainsValue (t) || current.Cost + 1 < t.Cost) {
					int nextTileCost = m.GetNextTileCost (t, current, target);
					int score = nextTileCost + getHeuristicDistance (t.X, t.Y, target.X, target.Y);

					if (open.ContainsValue (t))
						open.RemoveAt (open.IndexOfValue (t));

					if (t.Score < score) {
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
    
    protected override Tile reconstructPath(Tile tile){
        if (tile.CameFrom == null)
            return null;
        while (tile.CameFrom.CameFrom != null)
			tile = tile.CameFrom;
		return tile;
	}
}
