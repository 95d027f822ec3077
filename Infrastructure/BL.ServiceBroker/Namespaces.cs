// Namespaces of BL.ServiceBroker that the first commit imports but whose types no line of it uses.
