using System;

public static class Program {
	// Runs one frame for each line typed and prints the state after it, to the end of input.
	public static void Main () {
		Scene scene = new Scene();
		scene.load();
		string line;
		while ((line = Console.ReadLine()) != null) {
			scene.frame(line);
			Console.WriteLine(scene.state());
		}
	}
}
