using System;

// Starts the machine as the engine would, then takes one command a line until the input ends.
var machine = Machine.Build();
machine.Start();
string line;
while ((line = Console.ReadLine()) != null) {
    Console.Write("> " + line + "\n" + machine.Run(line.Trim()));
}
