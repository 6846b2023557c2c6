// Starts the game and passes each typed line to it: see README.md for the commands.
using System;

Game.Start();
Game.Do("frames 1");
for (string line; (line = Console.ReadLine()) != null;)
    Game.Do(line);
