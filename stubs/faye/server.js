// Starts the real Faye (Bayeux) server for the client's Faye channels on 127.0.0.1, at the port
// given on the command line; the client's URL is http://127.0.0.1:PORT/faye (it connects with ws://).
// Prints each subscription, so the start and the tests can see which channels the client opened.
var http = require('http');
var faye = require('faye');

var port = parseInt(process.argv[2], 10);
var bayeux = new faye.NodeAdapter({ mount: '/faye' });
var server = http.createServer();

bayeux.on('subscribe', function(clientId, channel) { console.log('subscribe ' + channel); });
bayeux.attach(server);
server.listen(port, '127.0.0.1', function() {
  console.log('faye listening on http://127.0.0.1:' + server.address().port + '/faye');
});
