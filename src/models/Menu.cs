using schwein.scenegraph;

namespace schwein.models
{
	/// <summary>
	/// Vertical list of entries laid out inside the box x, y, width, height; exactly one entry is
	/// active.
	/// </summary>
	public abstract class Menu : OSD
	{
		private MenuEntry[] entries;
		private int active;
		private float x;
		private float y;
		private float width;
		private float height;

		public static int UP = -1;
		public static int DOWN = 1;

		protected Menu(MenuEntry[] entries, float x, float y, float width, float height)
		{
			this.entries = entries;
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
			// Needs at least one entry; an empty array throws here.
			entries[0].activate();
		}

		public override void act(double timePassed, Transformation parentTrans)
		{			
		}

		public override void renderOSD()
		{
			for(int i = 0; i < entries.GetLength(0); i++)
			{
				// Entries are spaced height/(n-1) apart from the top. With 3 entries and height
				// 0.2: y+0.2, y+0.1, y. A single entry stands at the top, spaced as if n were 2.
				float entryY = y + height - i*height/System.Math.Max(entries.GetLength(0) - 1, 1);
				// Each bar is half the spacing tall, so neighbours leave a gap. For 3 entries this
				// is 0.05.
				float entryHeight = height / System.Math.Max(entries.GetLength(0) - 1, 1)*0.5f;
				entries[i].render(x,entryY,width,entryHeight);
			}
		}

		/// <summary>
		/// direction is UP (-1) or DOWN (1); the index wraps around at both ends.
		/// </summary>
		public void selectionChange(int direction)
		{
			entries[active].deactivate();
			
			active = active + direction;

			while(active < 0)
				active = active + entries.GetLength(0);

			while(active >= entries.GetLength(0))
				active = active - entries.GetLength(0);

			entries[active].activate();
		}

		public void select()
		{
			entries[active].select();
		}
	}
}
